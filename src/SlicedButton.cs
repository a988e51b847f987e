using UnityEngine;

// A (nine-sliced) button: when clicked it sends message to go, as ButtonBehaviour does to its
// target. The final window's button only gets go from GoalContainer, hence the default message.
public class SlicedButton : MonoBehaviour {
	public GameObject go;
	public string message = "OnNextButton";

	void Start() {
		UIInputManager.GetInstance();
	}

	void OnMouseDownEx() {
		if (go != null) {
			go.SendMessage(message);
		}
	}
}
