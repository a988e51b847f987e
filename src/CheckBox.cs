/*
 * A toggle whose state setter shows or hides the renderer of the child named check. Clicking it,
 * directly or through its label, flips state and sends OnCheckBoxSwitch with the new value. This
 * stops once Unavailable has greyed the label and locked the box.
 */
using UnityEngine;

public class CheckBox : MonoBehaviour
{
    private bool _state = false;

    public bool state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            if (value == true)
            {
                transform.FindChild("check").renderer.enabled = true;
            }
            else
            {
                transform.FindChild("check").renderer.enabled = false;
            }
        }
    }

    bool isUnavailable = false;

    void Start()
    {
        gameObject.AddComponent<CursorType>().cursorType = CursorType.Types.Hand;
        UIInputManager.GetInstance();
        // Assigning state to itself runs the setter, so the check mark matches the starting state.
        state = state;

        GameObject g = GetComponentInChildren<tk2dTextMesh>().gameObject;
        g.AddComponent<BoxCollider>();
        g.AddComponent<CursorType>().cursorType = CursorType.Types.Hand;
        // The label gets a collider, a hand cursor and PassthroughMouseEvents targeting this
        // object.
        PassthroughMouseEvents pme = g.AddComponent<PassthroughMouseEvents>();
        pme.passNativeEvents = true;
        pme.target = this.gameObject;
    }

    public void Unavailable()
    {
        isUnavailable = true;
        GameObject lbl = GetComponentInChildren<tk2dTextMesh>().gameObject;
        lbl.GetComponent<tk2dTextMesh>().color = Color.gray;
    }

    void OnMouseDownEx()
    {
        if (!isUnavailable)
        {
            state = !state;
            SendMessage("OnCheckBoxSwitch", state, SendMessageOptions.DontRequireReceiver);
        }
    }
}
