// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite): a mesh built from a collection's sprite definition, written for this project's scripts.
using UnityEngine;

// Alpha fade over time after a delay, shared by sprites and text meshes (a struct, so copies of an object do not share it).
internal struct tk2dFade {
	float from, to, time, wait, t;
	bool active;
	public void Begin(float from, float to, float time, float delay) {
		this.from = from; this.to = to; this.time = time; wait = delay; t = 0f; active = true;
	}
	// Advances by dt; true with the alpha to show while the fade runs (not while it waits).
	public bool Step(float dt, out float alpha) {
		alpha = to;
		if (!active) return false;
		if (wait > 0f) { wait -= dt; if (wait > 0f) return false; dt = -wait; wait = 0f; }
		t += dt;
		float k = time > 0f ? Mathf.Clamp01(t / time) : 1f;
		alpha = from + (to - from) * k;
		if (k >= 1f) active = false;
		return true;
	}
}

public abstract class tk2dBaseSprite : MonoBehaviour {
	public tk2dSpriteCollectionData collection;
	int _spriteId;
	Color _color = Color.white;
	float _colorAlpha = 1f;
	Vector3 _scale = Vector3.one;
	protected float visibleWidth = 1f; // part of the sprite shown from its left edge (tk2dSprite.ProgressValue)
	tk2dFade fade;
	int meshOwner;
	Material builtMaterial;

	public int spriteId { get { return _spriteId; } set { _spriteId = value; Build(); } }
	public Color color { get { return _color; } set { _color = value; Build(); } }
	// Multiplies color.a when the mesh is coloured.
	public float colorAlpha { get { return _colorAlpha; } set { _colorAlpha = value; Build(); } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Build(); } }

	public int GetSpriteIdByName(string name) {
		return collection != null ? collection.GetSpriteIdByName(name) : -1;
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) {
		collection = newCollection;
		_spriteId = newSpriteId;
		Build();
	}

	// Fades colorAlpha from -> to over time seconds, starting after delay seconds.
	public void FadeFromTo(float from, float to, float time) { FadeFromTo(from, to, time, 0f); }
	public void FadeFromTo(float from, float to, float time, float delay) {
		colorAlpha = from;
		fade.Begin(from, to, time, delay);
	}

	public void UpdateColorAlpha() { Build(); }

	protected virtual void Awake() { Build(); }

	protected virtual void Update() {
		float a;
		if (fade.Step(Time.deltaTime, out a)) colorAlpha = a;
	}

	// Rebuilds the object's mesh (MeshFilter) from the current definition, scale and colour; the Renderer's
	// bounds follow that mesh, and its material becomes the definition's.
	public void Build() {
		Renderer r = GetComponent<Renderer>();
		if (r == null) r = gameObject.AddComponent<Renderer>();
		MeshFilter f = GetComponent<MeshFilter>();
		if (f == null) f = gameObject.AddComponent<MeshFilter>();
		if (f.sharedMesh == null || meshOwner != GetInstanceID()) { f.sharedMesh = new Mesh(); meshOwner = GetInstanceID(); }
		Mesh mesh = f.sharedMesh;
		mesh.Clear();
		tk2dSpriteDefinition def = collection != null && collection.spriteDefinitions != null && _spriteId >= 0
			&& _spriteId < collection.spriteDefinitions.Length ? collection.spriteDefinitions[_spriteId] : null;
		Vector3[] corners = def != null ? def.Corners() : null;
		if (corners == null) return;

		Material m = def.material;
		if (m == null && collection.materials != null && def.materialId >= 0 && def.materialId < collection.materials.Length)
			m = collection.materials[def.materialId];
		if (m != null && m != builtMaterial) { r.sharedMaterial = m; builtMaterial = m; }

		Vector3[] v = new Vector3[corners.Length];
		Color[] c = new Color[corners.Length];
		Color final = new Color(_color.r, _color.g, _color.b, _color.a * _colorAlpha);
		float lo = float.MaxValue, hi = float.MinValue;
		for (int i = 0; i < v.Length; i++) {
			v[i] = new Vector3(corners[i].x * _scale.x, corners[i].y * _scale.y, corners[i].z * _scale.z);
			lo = Mathf.Min(lo, v[i].x); hi = Mathf.Max(hi, v[i].x);
			c[i] = final;
		}
		if (visibleWidth < 1f) {
			float cut = lo + (hi - lo) * Mathf.Clamp01(visibleWidth);
			for (int i = 0; i < v.Length; i++) if (v[i].x > cut) v[i].x = cut;
		}
		mesh.vertices = v;
		mesh.colors = c;
		mesh.uv = def.uvs != null && def.uvs.Length == v.Length ? def.uvs : new Vector2[v.Length];
		mesh.SetTriangles(def.indices != null && def.positions != null && def.positions.Length > 0 ? def.indices : new int[] { 0, 2, 1, 2, 3, 1 }, 0);
	}
}

public class tk2dSprite : tk2dBaseSprite {
	// Progress bar value 0..1: the part of the sprite shown, from its left edge.
	public float ProgressValue {
		get { return visibleWidth; }
		set { visibleWidth = Mathf.Clamp01(value); Build(); }
	}
}
