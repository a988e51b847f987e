// Stand-in for Unity's player loop and object life cycle (engine runtime), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	// Single-threaded engine state: the objects, the frame loop, coroutines, deferred destruction, scene loading.
	internal static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		static readonly List<Component> driven = new List<Component>();     // components with frame messages
		static readonly List<Component> unstarted = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();

		// ---- message methods, found by name on the script's own classes (any visibility), cached per type

		sealed class Messages {
			internal MethodInfo awake, start, update, fixedUpdate, lateUpdate, onEnable, onDisable, onDestroy, onGUI, onRenderImage;
			internal readonly Dictionary<string, MethodInfo[]> named = new Dictionary<string, MethodInfo[]>();
			internal bool perFrame;
		}
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static bool IsEngineBase(Type t) {
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static Messages MessagesOf(Type type) {
			Messages m;
			if (messageCache.TryGetValue(type, out m)) return m;
			m = new Messages();
			messageCache[type] = m;
			m.awake = Find(m, type, "Awake", 0); m.start = Find(m, type, "Start", 0); m.update = Find(m, type, "Update", 0);
			m.fixedUpdate = Find(m, type, "FixedUpdate", 0); m.lateUpdate = Find(m, type, "LateUpdate", 0); m.onGUI = Find(m, type, "OnGUI", 0);
			m.onEnable = Find(m, type, "OnEnable", 0); m.onDisable = Find(m, type, "OnDisable", 0); m.onDestroy = Find(m, type, "OnDestroy", 0);
			for (Type t = type; m.onRenderImage == null && !IsEngineBase(t); t = t.BaseType)
				m.onRenderImage = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, new Type[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
			m.perFrame = m.start != null || m.update != null || m.fixedUpdate != null || m.lateUpdate != null || m.onGUI != null;
			return m;
		}

		// Methods of that name with 0 or 1 parameter, most derived first; an override or a hiding method replaces its base.
		static MethodInfo[] Candidates(Messages m, Type type, string name) {
			MethodInfo[] found;
			if (m.named.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			List<Type> seen = new List<Type>();
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length > 1) continue;
					Type sig = ps.Length == 0 ? typeof(void) : ps[0].ParameterType;
					if (seen.Contains(sig)) continue;
					seen.Add(sig);
					list.Add(mi);
				}
			return m.named[name] = list.ToArray();
		}
		static MethodInfo Find(Messages m, Type type, string name, int paramCount) {
			foreach (MethodInfo mi in Candidates(m, type, name)) if (mi.GetParameters().Length == paramCount) return mi;
			return null;
		}
		internal static MethodInfo FindMethod(Type type, string name, int paramCount) { return Find(MessagesOf(type), type, name, paramCount); }

		// Calls a message; an exception is logged, as Unity does, and does not stop the frame. An IEnumerator result runs as a coroutine.
		static void Invoke(Component c, MethodInfo m, object arg = null, bool withArg = false) {
			Invoke(c, m, withArg ? new object[] { arg } : null);
		}
		static void Invoke(Component c, MethodInfo m, object[] args) {
			if (m == null) return;
			object result;
			try {
				result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Debug.LogError(e.GetType().Name + " in " + c.GetType().Name + "." + m.Name + ": " + e.Message + "\n" + e.StackTrace);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && c is MonoBehaviour && !c.destroyed) StartCoroutine((MonoBehaviour)c, routine, null);
		}

		// SendMessage to every component of an active object that has the method (disabled ones too). True if one had it.
		internal static bool Send(GameObject go, string name, object value) {
			if (Object.IsNull(go) || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (c.destroyed) continue;
				MethodInfo[] cands = Candidates(MessagesOf(c.GetType()), c.GetType(), name);
				if (cands.Length == 0) continue;
				received = true;
				MethodInfo none = null, one = null;
				foreach (MethodInfo mi in cands) {
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0) { if (none == null) none = mi; }
					else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = mi;
				}
				if (value != null && one != null) Invoke(c, one, value, true);
				else if (none != null) Invoke(c, none);
				else if (one != null) Invoke(c, one, null, true);
				else Debug.LogError("Failed to call " + c.GetType().Name + "." + name + ": its parameter does not take " + (value == null ? "null" : value.GetType().Name));
			}
			return received;
		}

		// ---- objects and life cycle

		internal static void Attach(GameObject go, Component c) {
			c.go = go;
			go.components.Add(c);
			if (MessagesOf(c.GetType()).perFrame) { driven.Add(c); unstarted.Add(c); }
		}

		internal static void Collect(GameObject go, List<GameObject> tree) {
			tree.Add(go);
			foreach (Transform t in go.transform.children) Collect(t.go, tree);
		}

		internal static void SetActive(GameObject go, bool value, bool recursive) {
			if (!recursive && go.activeSelf == value) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			if (recursive) foreach (GameObject g in tree) g.activeSelf = value;
			else go.activeSelf = value;
			foreach (GameObject g in tree) Sync(g);
		}

		// Brings an object's components in line with its state: Awake and OnEnable when it is live, OnDisable and no coroutines when not.
		internal static void Sync(GameObject go) {
			foreach (Component c in go.components.ToArray()) Sync(c);
		}
		internal static void Sync(Component c) {
			GameObject go = c.go;
			if (c.destroyed || go.destroyed) return;
			if (!c.awoken && go.activeInHierarchy) {
				c.awoken = true;
				Invoke(c, MessagesOf(c.GetType()).awake);
				if (c.destroyed) return;
			}
			bool on = c.awoken && c.isEnabled && go.activeInHierarchy;
			if (on != c.live) SetLive(c, on);
			if (!go.activeInHierarchy && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
		}

		internal static void SetLive(Component c, bool on) {
			c.live = on;
			Messages m = MessagesOf(c.GetType());
			Invoke(c, on ? m.onEnable : m.onDisable);
		}

		internal static void Destroy(Object o, bool now) {
			if (Object.IsNull(o)) return;
			if (o is Transform) { Debug.LogError("Can't destroy the Transform of " + o.name + ": destroy its GameObject"); return; }
			if (now) DestroyNow(o);
			else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			Component single = o as Component;
			if ((object)go == null && (object)single == null) { o.destroyed = true; return; }
			List<GameObject> tree = new List<GameObject>();
			if ((object)go != null) Collect(go, tree);
			List<Component> comps = new List<Component>();
			if ((object)single != null) comps.Add(single);
			foreach (GameObject g in tree) comps.AddRange(g.components);
			foreach (Component c in comps) {
				if (c.live) SetLive(c, false);
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
			}
			foreach (Component c in comps) if (c.awoken && !c.destroyed) Invoke(c, MessagesOf(c.GetType()).onDestroy);
			foreach (Component c in comps) c.destroyed = true;
			if ((object)single != null) { single.go.components.Remove(single); return; }
			go.transform.SetParentRaw(null);
			foreach (GameObject g in tree) g.destroyed = true;
			objects.RemoveAll(g => g.destroyed);
		}

		static void FlushDestroy() {
			while (pendingDestroy.Count > 0) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		// ---- Instantiate: copies the hierarchy, components and their fields; references into the copied hierarchy point to the copies

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) return original.CloneAsset();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> tree = new List<GameObject>();
			Collect(source, tree);
			List<Component> from = new List<Component>(), to = new List<Component>();
			foreach (GameObject s in tree) {
				GameObject d = new GameObject(s.name);
				d.tag = s.tag; d.layer = s.layer; d.activeSelf = s.activeSelf;
				Transform st = s.transform, dt = d.transform;
				map[s] = d; map[st] = dt;
				if (s != source) dt.SetParentRaw((Transform)map[st.parentTransform]);
				dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
				foreach (Component c in s.components) {
					if (c is Transform || c.destroyed) continue;
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(d, copy);
					if (c is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
					map[c] = copy;
					from.Add(c); to.Add(copy);
				}
			}
			for (int i = 0; i < from.Count; i++) CopyFields(from[i], to[i], map);
			GameObject root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			root.transform.localPosition = placed ? position : source.transform.position;
			root.transform.localRotation = placed ? rotation : source.transform.rotation;
			foreach (GameObject s in tree) Sync((GameObject)map[s]);
			return map[original];
		}

		static FieldInfo[] FieldsOf(Type type) {
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			// Every instance field declared below the engine base classes is copied, private and
			// non-serialized ones included, while Unity's Instantiate copies only serialized
			// fields and leaves the rest at their initial values.
			foreach (FieldInfo f in FieldsOf(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map));
		}

		// Engine objects are remapped; arrays and List<T> are copied (elements remapped); values and strings copied;
		// other references keep the copy's own freshly initialised value if it has one (a fresh Hashtable, say), else are shared.
		static object CopyValue(object value, object fresh, Dictionary<Object, Object> map) {
			if (value == null) return null;
			Object o = value as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				if (array.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), null, map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)value) list.Add(e is Object ? CopyValue(e, null, map) : e);
				return list;
			}
			if (value is Delegate) return fresh;
			return fresh ?? value;
		}

		// ---- finding objects

		internal static Object[] FindAll(Type type, bool includeAll) {
			List<Object> found = new List<Object>();
			foreach (GameObject g in objects) {
				if (g.destroyed || !(includeAll || g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			if (includeAll)
				foreach (Object a in Resources.registered.Values)
					if (!(a is GameObject) && !a.destroyed && type.IsInstanceOfType(a) && !found.Contains(a)) found.Add(a);
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.routine = routine; c.owner = owner; c.methodName = methodName;
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName) {
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName)) c.done = true;
		}

		static void Advance(Coroutine c) {
			c.lastFrame = Time.frame;
			try {
				if (!c.routine.MoveNext()) { c.done = true; return; }
			} catch (Exception e) {
				c.done = true;
				Debug.LogError(e.GetType().Name + " in coroutine of " + c.owner.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				return;
			}
			c.waitFor = c.routine.Current;
			WaitForSeconds wait = c.waitFor as WaitForSeconds;
			if (wait != null) c.resumeTime = Time.scaledTime + wait.seconds;
		}

		static bool Ready(Coroutine c, bool endOfFrame) {
			object w = c.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return c.lastFrame < Time.frame && Time.scaledTime + 1e-5f >= c.resumeTime;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return c.lastFrame < Time.frame;
		}

		static void ResumeCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- the frame

		static void RunStarts() {
			for (int pass = 0; pass < 10 && unstarted.Count > 0; pass++) {
				Component[] batch = unstarted.ToArray();
				unstarted.Clear();
				bool any = false;
				foreach (Component c in batch) {
					if (c.destroyed) continue;
					if (!c.awoken || !c.isEnabled || !c.go.activeInHierarchy) { unstarted.Add(c); continue; }
					c.started = true;
					any = true;
					Invoke(c, MessagesOf(c.GetType()).start);
				}
				if (!any) break;
			}
		}

		static void RunAll(Func<Messages, MethodInfo> pick) {
			driven.RemoveAll(c => c.destroyed);
			foreach (Component c in driven.ToArray()) {
				if (c.destroyed || !c.started || !c.isEnabled || !c.go.activeInHierarchy) continue;
				Invoke(c, pick(MessagesOf(c.GetType())));
			}
		}

		// Each enabled camera renders the frame; the image effects on its object (OnRenderImage) take it in turn,
		// the last one into the camera's target texture (null: the screen).
		static void Render() {
			// Nothing is drawn in this stub: only the OnRenderImage callbacks run, each frame on
			// newly made blank textures, whereas Unity renders the scene first and hands that
			// image to the effects.
			foreach (Camera cam in FindAll(typeof(Camera), false)) {
				List<Component> effects = cam.go.components.FindAll(c => c.live && c is MonoBehaviour && MessagesOf(c.GetType()).onRenderImage != null);
				if (!cam.enabled || effects.Count == 0) continue;
				RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
				for (int i = 0; i < effects.Count; i++) {
					RenderTexture dest = i == effects.Count - 1 ? cam.targetTexture : new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
					Invoke(effects[i], MessagesOf(effects[i].GetType()).onRenderImage, new object[] { source, dest });
					source = dest;
				}
			}
		}

		// A click on a collider sends it OnMouseDown.
		static void MouseDown() {
			if (!Input.down[0]) return;
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mouse), out hit)) Send(hit.collider.gameObject, "OnMouseDown", null);
		}

		internal static void Step(float seconds) {
			Time.frame++;
			// A long step is not capped here, whereas Unity limits a frame's delta time to its
			// maximum delta time setting.
			Time.frameDelta = seconds * Time.scale;
			Time.scaledTime += Time.frameDelta;
			Time.realTime += seconds;
			Input.BeginFrame();
			foreach (AsyncOperation op in operations.ToArray()) op.Tick();
			operations.RemoveAll(op => op.isDone);
			RunStarts();
			MouseDown();
			// FixedUpdate runs exactly once per step in this stub, whatever the step's length;
			// Unity runs it on a fixed timestep, zero or several times per frame.
			RunAll(m => m.fixedUpdate);
			RunAll(m => m.update);
			ResumeCoroutines(false);
			RunAll(m => m.lateUpdate);
			Render();
			RunAll(m => m.onGUI);
			ResumeCoroutines(true);
			// Deferred destruction happens at the very end of the step, after OnGUI and
			// end-of-frame coroutines, whereas Unity carries it out after the current Update loop
			// and before rendering.
			FlushDestroy();
		}

		// ---- scenes

		static bool KeptOnLoad(GameObject g) {
			if (g.keepOnLoad) return true;
			foreach (Transform t in g.transform.children) if (KeptOnLoad(t.go)) return true;
			return false;
		}

		// Destroys the scene (not DontDestroyOnLoad hierarchies, not prefab templates), builds the named one, sends OnLevelWasLoaded.
		internal static void LoadLevel(string name) {
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && (object)g.transform.parentTransform == null && !g.isPrefabTemplate && !KeptOnLoad(g)) DestroyNow(g);
			Application.levelName = name;
			Action build;
			if (scenes.TryGetValue(name, out build)) build();
			else Debug.Log("Scene '" + name + "' is not registered: loaded as an empty scene");
			int index = sceneOrder.IndexOf(name);
			foreach (GameObject g in objects.ToArray()) Send(g, "OnLevelWasLoaded", index);
		}

		internal static void Reset() {
			// OnDestroy handlers may make new objects: destroy until none is left, then drop whatever still remains.
			for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
				foreach (GameObject g in objects.ToArray()) if (!g.destroyed && (object)g.transform.parentTransform == null) DestroyNow(g);
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); driven.Clear(); unstarted.Clear(); coroutines.Clear(); pendingDestroy.Clear(); operations.Clear();
			scenes.Clear(); sceneOrder.Clear(); Resources.registered.Clear();
			Time.scaledTime = 0f; Time.frameDelta = 0f; Time.realTime = 0f; Time.scale = 1f; Time.frame = 0;
			Input.Clear();
			Application.levelName = "";
		}
	}
}
