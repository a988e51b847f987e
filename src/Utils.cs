using UnityEngine;

// Small helpers shared by units, goals and dialogs.
public static class Utils {
	// Shows or hides the renderer of the object and of every child below it, active or not.
	public static void EnableRendererRecursively(GameObject go, bool enabled) {
		if (go == null) return;
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) r.enabled = enabled;
		foreach (Transform child in go.transform) {
			EnableRendererRecursively(child.gameObject, enabled);
		}
	}
}
