using UnityEngine;

// Modal-style question windows. ShowYesNoDialog puts up the prefab "UI/Window": its child
// "Text" (tk2dTextMesh) shows the localized question, its children "Yes" and "No" are buttons.
// Yes sends approveMessage to target and closes the window, No just closes it. One window at a
// time: a new one replaces the one still open.
public class Window : MonoBehaviour {
	public GameObject target;
	public string message;

	static Window current;

	public static void ShowYesNoDialog(string textKey, GameObject target, string approveMessage) {
		if (current != null) {
			Destroy(current.gameObject);
		}
		GameObject go = Instantiate(Resources.Load("UI/Window")) as GameObject;
		current = go.GetComponent<Window>();
		if (current == null) current = go.AddComponent<Window>();
		current.target = target;
		current.message = approveMessage;

		Transform text = go.transform.FindChild("Text");
		if (text != null) text.GetComponent<tk2dTextMesh>().SetText(Localization._(textKey));
		current.Wire("Yes", "OnYes");
		current.Wire("No", "OnNo");
	}

	void Wire(string child, string answer) {
		Transform t = transform.FindChild(child);
		if (t == null) return;
		if (t.GetComponent<Collider>() == null) t.gameObject.AddComponent<BoxCollider>();
		SlicedButton button = t.GetComponent<SlicedButton>();
		if (button == null) button = t.gameObject.AddComponent<SlicedButton>();
		button.go = gameObject;
		button.message = answer;
	}

	void OnYes() {
		Close();
		if (target != null) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	void OnNo() {
		Close();
	}

	void Close() {
		if (current == this) current = null;
		Destroy(gameObject);
	}
}
