using UnityEngine;

// The cursor to show while the mouse is over this object's collider: CustomMouseCursor then draws
// the texture Resources "Cursors/<type>" (e.g. "Cursors/Hand") instead of its own, and gets its
// own back when the mouse leaves. Default keeps CustomMouseCursor's texture.
public class CursorType : MonoBehaviour {
	public enum Types {
		Default,
		Hand,
	};

	public Types cursorType;

	static CursorType owner;
	static Texture2D defaultTexture;

	void Update() {
		bool over = false;
		RaycastHit hit = new RaycastHit();
		if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(UIInputManager.GetInstance().GetMousePosition()), out hit)) {
			over = hit.transform == transform;
		}
		if (over && owner != this) {
			Take();
		} else if (!over && owner == this) {
			Release();
		}
	}

	void Take() {
		CustomMouseCursor cursor = CustomMouseCursor.instance;
		if (cursor == null) return;
		if (owner == null) defaultTexture = cursor.cursorTexture;
		owner = this;
		Texture2D texture = cursorType == Types.Default ? null : Resources.Load("Cursors/" + cursorType) as Texture2D;
		cursor.cursorTexture = texture != null ? texture : defaultTexture;
	}

	void Release() {
		owner = null;
		if (CustomMouseCursor.instance != null && defaultTexture != null) {
			CustomMouseCursor.instance.cursorTexture = defaultTexture;
		}
	}

	void OnDisable() {
		if (owner == this) Release();
	}
}
