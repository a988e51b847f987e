// Stand-in for Unity's renderers, materials, shaders and meshes (Renderer, LineRenderer, Material, Shader, Mesh, MeshFilter); keeps state, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material[] mats = new Material[0];
		bool instanced;
		bool boundsSet;
		Vector3 boundsOffset, boundsSize;

		public Material sharedMaterial {
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; instanced = false; }
		}
		// Like Unity, the first read of material/materials gives this renderer its own copies.
		public Material material {
			get { Instance(); return sharedMaterial; }
			set { sharedMaterial = value; instanced = true; }
		}
		public Material[] materials {
			get { Instance(); return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = true; }
		}
		void Instance() {
			if (instanced) return;
			for (int i = 0; i < mats.Length; i++)
				if (mats[i] != null) mats[i] = new Material(mats[i]);
			instanced = true;
		}

		// World bounds. The setter is a stand-in extension (sprites publish their size); a set box follows the
		// transform's later moves. Unset: the MeshFilter's mesh placed by the transform, else a box of the lossy scale.
		public Bounds bounds {
			get {
				Vector3 p = transform.position, s = transform.lossyScale;
				if (boundsSet) return new Bounds(p + boundsOffset, boundsSize);
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : null;
				if (m != null && m.vertices.Length > 0) {
					Vector3 sz = Mul(m.bounds.size, s);
					return new Bounds(p + Mul(m.bounds.center, s), new Vector3(System.Math.Abs(sz.x), System.Math.Abs(sz.y), System.Math.Abs(sz.z)));
				}
				return new Bounds(p, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 0.01f));
			}
			set { boundsSet = true; boundsOffset = value.center - transform.position; boundsSize = value.size; }
		}
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}

	public class LineRenderer : Renderer
	{
		// Stand-in extension: the line's points, readable by tests.
		public List<Vector3> positions = new List<Vector3>();

		public void SetVertexCount(int count) {
			if (count < 0) count = 0;
			if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
			while (positions.Count < count) positions.Add(Vector3.zero);
		}
		public void SetPosition(int index, Vector3 position) {
			if (index >= 0 && index < positions.Count) positions[index] = position;
			else Debug.LogError("LineRenderer.SetPosition index out of bounds: " + index);
		}
	}

	public class Shader : Object
	{
		public bool isSupported { get { return true; } }
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		public Shader shader;
		// Named shader properties as set so far (colors, floats, vectors, textures).
		readonly Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader; name = source.name;
			foreach (KeyValuePair<string, object> kv in source.props) props[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// A property exists once it has been set (hosts set a material's properties when building it).
		public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { props[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get<float>(propertyName); }
		public void SetVector(string propertyName, Vector4 value) { props[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get<Vector4>(propertyName); }
		public void SetTexture(string propertyName, Texture value) { props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
		T Get<T>(string n) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : default(T); }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		int[][] subs = { new int[0] };
		Bounds box;
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];

		public Vector3[] vertices { get { return verts; } set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }
		public Bounds bounds { get { return box; } set { box = value; } }

		public int subMeshCount {
			get { return subs.Length; }
			set {
				int[][] n = new int[value < 1 ? 1 : value][];
				for (int i = 0; i < n.Length; i++) n[i] = i < subs.Length ? subs[i] : new int[0];
				subs = n;
			}
		}
		// All submeshes' triangles together; setting makes a single submesh.
		public int[] triangles {
			get { List<int> all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
			set { subs = new int[][] { value ?? new int[0] }; RecalculateBounds(); }
		}
		public void SetTriangles(int[] tris, int submesh) { subs[submesh] = tris ?? new int[0]; RecalculateBounds(); }
		public int[] GetTriangles(int submesh) { return subs[submesh]; }

		public void Clear() {
			verts = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; normals = new Vector3[0];
			subs = new int[][] { new int[0] }; box = new Bounds();
		}

		public void RecalculateBounds() {
			box = new Bounds();
			if (verts.Length > 0) {
				box = new Bounds(verts[0], Vector3.zero);
				foreach (Vector3 v in verts) box.Encapsulate(v);
			}
		}

		// Per-vertex normals: the sum of the adjacent triangles' face normals, normalized.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] s in subs)
				for (int i = 0; i + 2 < s.Length; i += 3) {
					Vector3 a = verts[s[i + 1]] - verts[s[i]], c = verts[s[i + 2]] - verts[s[i]];
					Vector3 f = new Vector3(a.y * c.z - a.z * c.y, a.z * c.x - a.x * c.z, a.x * c.y - a.y * c.x);
					n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
				}
			for (int i = 0; i < n.Length; i++) {
				float len = (float)System.Math.Sqrt(n[i].x * n[i].x + n[i].y * n[i].y + n[i].z * n[i].z);
				n[i] = len > 0 ? n[i] / len : n[i];
			}
			normals = n;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		// Reading mesh when none is set gives the filter a new empty mesh, as in Unity.
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}
}
