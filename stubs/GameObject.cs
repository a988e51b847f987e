// Stand-in for Unity's GameObject (engine API), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum PrimitiveType { Cube = 3 }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		readonly Transform tr;
		internal bool activeSelf = true;
		// A registered prefab is a template: stored, never live, not part of the scene; its copies are live.
		internal bool isPrefabTemplate;
		internal bool keepOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			tr = new Transform();
			Engine.Attach(this, tr);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here; Unity instead logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is compared as it is, while Unity reports an error for a tag not defined in
		/// the project.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		// Unity 3.x activation: `active` is the object's own flag; it is live only if its parents are active too.
		public bool active {
			get { return activeSelf; }
			set { Engine.SetActive(this, value, false); }
		}
		public void SetActiveRecursively(bool state) { Engine.SetActive(this, state, true); }

		// Own flags up the parents (a template's objects count as active here: used for component searches).
		internal bool activeInTree {
			get {
				for (Transform t = tr; (object)t != null; t = t.parentTransform) if (!t.go.activeSelf) return false;
				return true;
			}
		}
		internal GameObject root { get { Transform t = tr; while ((object)t.parentTransform != null) t = t.parentTransform; return t.go; } }
		public bool activeInHierarchy { get { return !destroyed && activeInTree && !root.isPrefabTemplate; } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Engine.Attach(this, c);
			Engine.Sync(c);
			return c;
		}

		internal Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() where T : Component {
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		// Depth first, this object first; without includeInactive only objects active up their parents.
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			List<T> found = new List<T>();
			List<GameObject> tree = new List<GameObject>();
			Engine.Collect(this, tree);
			foreach (GameObject g in tree)
				if (includeInactive || g.activeInTree)
					foreach (Component c in g.components) if (!c.destroyed && c is T) found.Add((T)c);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}
		// To this object and its active children.
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			List<GameObject> tree = new List<GameObject>();
			Engine.Collect(this, tree);
			bool received = false;
			foreach (GameObject g in tree) received |= Engine.Send(g, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name + "!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		/// <summary>
		/// Unlike Unity, which gives a cube a MeshFilter holding the cube mesh, a MeshRenderer and
		/// a BoxCollider, this stub adds only a plain Renderer and a BoxCollider, so the cube has
		/// no mesh and its Renderer bounds come from the transform's scale.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		// Active scene object by name, or by path ("A/B", "/Root/Child").
		public static GameObject Find(string name) {
			string first = name.TrimStart('/'), rest = null;
			int slash = first.IndexOf('/');
			if (slash >= 0) { rest = first.Substring(slash + 1); first = first.Substring(0, slash); }
			for (int i = 0; i < Engine.objects.Count; i++) {
				GameObject g = Engine.objects[i];
				if (g.name != first || !g.activeInHierarchy || (name.StartsWith("/") && (object)g.tr.parentTransform != null)) continue;
				if (rest == null) return g;
				Transform t = g.tr.FindChild(rest);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
	}
}
