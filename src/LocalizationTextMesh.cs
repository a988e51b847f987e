using UnityEngine;

// Keeps the tk2dTextMesh on this object localized: its text is taken as a Localization key and
// replaced by the translation at Start and whenever someone writes a new key into it. Disable it
// to write text of your own; Translate() translates the current text at once.
public class LocalizationTextMesh : MonoBehaviour {
	tk2dTextMesh textMesh;
	string translated;

	void Start() {
		Translate();
	}

	void LateUpdate() {
		if (textMesh != null && textMesh.text != translated) {
			Translate();
		}
	}

	public void Translate() {
		if (textMesh == null) textMesh = GetComponent<tk2dTextMesh>();
		if (textMesh == null || string.IsNullOrEmpty(textMesh.text)) return;
		textMesh.SetText(Localization._(textMesh.text));
		translated = textMesh.text;
	}
}
