// Stand-in for 2D Toolkit's text mesh (tk2dTextMesh): a mesh of one quad per text line from fixed-width glyphs, written for this project's scripts.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	// Stand-in font metrics (the toolkit reads them from its font data): glyph advance and line height.
	public float charWidth = 10f;
	public float lineHeight = 20f;
	string _text = "";
	Color _color = Color.white;
	float _colorAlpha = 1f;
	int _maxChars = 16;
	int _maxLineLength;
	Vector3 _scale = Vector3.one;
	tk2dFade fade;
	int meshOwner;

	public string text { get { return _text; } set { _text = value ?? ""; Commit(); } }
	public Color color { get { return _color; } set { _color = value; Commit(); } }
	public float colorAlpha { get { return _colorAlpha; } set { _colorAlpha = value; Commit(); } }
	// Only the first maxChars characters are shown.
	public int maxChars { get { return _maxChars; } set { _maxChars = value; Commit(); } }
	// Lines longer than this wrap at a space (0: no wrapping).
	public int maxLineLength { get { return _maxLineLength; } set { _maxLineLength = value; Commit(); } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Commit(); } }

	// Sets the text, widening maxChars so all of it shows, and commits it.
	public void SetText(string text) {
		_text = text ?? "";
		if (_maxChars < _text.Length) _maxChars = _text.Length;
		Commit();
	}

	// Width of the widest shown line.
	public float GetWidth() {
		int w = 0;
		foreach (string line in Lines()) w = System.Math.Max(w, line.Length);
		return w * charWidth * Mathf.Abs(_scale.x);
	}

	public void FadeFromTo(float from, float to, float time) {
		colorAlpha = from;
		fade.Begin(from, to, time, 0f);
	}

	void Awake() { Commit(); }

	void Update() {
		float a;
		if (fade.Step(Time.deltaTime, out a)) colorAlpha = a;
	}

	// Rebuilds the mesh: line i spans x 0..length * charWidth and y -i..1-i line heights, times scale.
	public void Commit() {
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>();
		MeshFilter f = GetComponent<MeshFilter>();
		if (f == null) f = gameObject.AddComponent<MeshFilter>();
		if (f.sharedMesh == null || meshOwner != GetInstanceID()) { f.sharedMesh = new Mesh(); meshOwner = GetInstanceID(); }
		Mesh mesh = f.sharedMesh;
		mesh.Clear();
		List<string> lines = Lines();
		List<Vector3> v = new List<Vector3>();
		List<int> tris = new List<int>();
		for (int i = 0; i < lines.Count; i++) {
			if (lines[i].Length == 0) continue;
			float x = lines[i].Length * charWidth * _scale.x, y0 = -i * lineHeight * _scale.y, y1 = y0 + lineHeight * _scale.y;
			int b = v.Count;
			v.Add(new Vector3(0f, y0, 0f)); v.Add(new Vector3(x, y0, 0f)); v.Add(new Vector3(0f, y1, 0f)); v.Add(new Vector3(x, y1, 0f));
			tris.AddRange(new int[] { b, b + 2, b + 1, b + 2, b + 3, b + 1 });
		}
		Color c = new Color(_color.r, _color.g, _color.b, _color.a * _colorAlpha);
		Color[] colors = new Color[v.Count];
		for (int i = 0; i < colors.Length; i++) colors[i] = c;
		mesh.vertices = v.ToArray();
		mesh.colors = colors;
		mesh.uv = new Vector2[v.Count];
		mesh.SetTriangles(tris.ToArray(), 0);
	}

	// The shown text (first maxChars characters) split at newlines and wrapped at maxLineLength.
	List<string> Lines() {
		string shown = _text.Length > _maxChars ? _text.Substring(0, System.Math.Max(0, _maxChars)) : _text;
		List<string> lines = new List<string>();
		foreach (string raw in shown.Split('\n')) {
			string line = raw;
			while (_maxLineLength > 0 && line.Length > _maxLineLength) {
				int cut = line.LastIndexOf(' ', _maxLineLength);
				if (cut <= 0) cut = _maxLineLength;
				lines.Add(line.Substring(0, cut));
				line = line.Substring(cut).TrimStart(' ');
			}
			lines.Add(line);
		}
		return lines;
	}
}
