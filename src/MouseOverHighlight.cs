using UnityEngine;

public class MouseOverHighlight : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnPointerEnter() {
        if (renderer != null) {
            renderer.material.SetColor( "_Brightness", new Color( 0.2f, 0.2f, 0.2f, 0.2f ) );
        }
    }

    void OnPointerExit() {
        if (renderer != null) {
            renderer.material.SetColor( "_Brightness", new Color( 0, 0, 0, 0 ) );
        }
    }
}
