using UnityEngine;

// Round progress bar shown above a building while units work there (Goal_Progress). Its child
// sprite "Bar" shows Value through tk2dSprite.ProgressValue, its child sprite "Icon" shows the
// sprite named by icon. NiceEnable grows it in from nothing; NiceDestroy shrinks it away and
// then destroys it.
public class RoundBar : MonoBehaviour {
	public string icon;

	const float SCALE_TIME = 0.25f;
	float value;
	float shown = 1f, aim = 1f;
	bool dying;
	Vector3 baseScale;

	void Awake() {
		baseScale = transform.localScale;
	}

	public float Value {
		get { return value; }
		set {
			this.value = Mathf.Clamp01(value);
			tk2dSprite bar = GetSprite("Bar");
			if (bar != null) bar.ProgressValue = this.value;
		}
	}

	public void NiceEnable() {
		ShowIcon();
		dying = false;
		shown = 0f;
		aim = 1f;
		transform.localScale = baseScale * shown;
	}

	public void NiceDestroy() {
		dying = true;
		aim = 0f;
	}

	void Start() {
		ShowIcon();
	}

	void Update() {
		if (shown != aim) {
			float step = Time.deltaTime / SCALE_TIME;
			shown = aim > shown ? Mathf.Min(aim, shown + step) : Mathf.Clamp01(shown - step);
			transform.localScale = baseScale * shown;
		}
		if (dying && shown <= 0f) {
			Destroy(gameObject);
		}
	}

	void ShowIcon() {
		tk2dSprite sprite = GetSprite("Icon");
		if (sprite != null && !string.IsNullOrEmpty(icon)) {
			sprite.spriteId = sprite.GetSpriteIdByName(icon);
		}
	}

	tk2dSprite GetSprite(string child) {
		Transform t = transform.FindChild(child);
		return t != null ? t.GetComponent<tk2dSprite>() : null;
	}
}
