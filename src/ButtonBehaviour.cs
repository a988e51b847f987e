using UnityEngine;

public class ButtonBehaviour: MonoBehaviour
{
    public GameObject target;
    public string message;

	// Use this for initialization
	void Start ()
    {
        UIInputManager.GetInstance();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnMouseDownEx()
    {
        target.SendMessage(message);
    }
}
