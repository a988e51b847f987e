/*
 * Draws cursorTexture at the mouse in OnGUI in place of the hidden system cursor. One instance
 * survives scene loads. At Start, the stored system_cursor preference decides whether drawing is
 * on, and the enabled setter calls UpdateState only when the value changes.
 */
using UnityEngine;

public class CustomMouseCursor : MonoBehaviour
{
    public static CustomMouseCursor instance;

	// Use this for initialization
	void Awake () {
        if(instance==null)
            instance = this;
        else
        {
            // Later copies destroy their whole object, leaving the first instance in place.
            Destroy(this.gameObject);
        }
	}

    public bool _enabled = true;
    public bool enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            if (_enabled != value)
            {
                _enabled = value;
                UpdateState();
            }
        }
    }
	

    void Start()
    {
        // A stored true, which is also the default, means the system cursor, so drawing turns off.
        // UpdateState runs explicitly because the setter skips unchanged values.
        enabled = !DataStorage.GetInstance().GetBool("system_cursor", true);
        UpdateState();
        DontDestroyOnLoad(gameObject);
    }

    private void UpdateState()
    {
        if (enabled)
        {
            Screen.showCursor = false;
        }
        else
        {
            Screen.showCursor = true;
        }
    }

    void OnGUI()
    {
        if (enabled)
        {
            bool visib = true;
            // In windowed mode, a pointer at or past an edge gets the system cursor and no
            // drawing.
            if (!Screen.fullScreen)
            {
                float off = 0.0005f;
                if ((Input.mousePosition.x < off)
                    || (Input.mousePosition.y < off)
                    || (Input.mousePosition.x > Screen.width-off)
                    || (Input.mousePosition.y > Screen.height-off))
                {
                    Screen.showCursor = true;
                    visib = false;
                }
                else
                {
                    Screen.showCursor = false;
                    visib = true;
                }
            }
            if (visib)
            {
                if (Input.GetMouseButton(0))
                {
                    // GUI y counts from the top; while the left button is held the texture is
                    // drawn at 95% size, so 32 pixels becomes 30.4.
                    GUI.DrawTexture(new Rect(Input.mousePosition.x - 8, Screen.height - Input.mousePosition.y - 8, cursorTexture.width * 0.95f, cursorTexture.height * 0.95f), cursorTexture);
                }
                else
                {
                    GUI.DrawTexture(new Rect(Input.mousePosition.x - 8, Screen.height - Input.mousePosition.y - 8, cursorTexture.width, cursorTexture.height), cursorTexture);
                }
            }
        }
    }

    public Texture2D cursorTexture;
}
