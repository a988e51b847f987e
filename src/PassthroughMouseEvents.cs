using UnityEngine;

// Hands the mouse events this object gets on to target, e.g. a CheckBox label passes clicks to
// its box. The game's own click always goes on; Unity's OnMouseDown only with passNativeEvents.
public class PassthroughMouseEvents : MonoBehaviour {
	public GameObject target;
	public bool passNativeEvents;

	void Pass(string message, bool native) {
		if (target != null && (!native || passNativeEvents)) {
			target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnMouseDownEx() { Pass("OnMouseDownEx", false); }
	void OnMouseDown() { Pass("OnMouseDown", true); }
}
