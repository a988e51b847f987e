// Stand-in for Unity's Object (engine API), written for this project's scripts.
using System;

namespace UnityEngine {
	// Base of everything the engine owns. A destroyed object compares equal to null and converts to false.
	public class Object {
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// Destroy happens at the end of the current frame; DestroyImmediate at once.
		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }

		// Components (or GameObjects) of the type on active scene objects, as a real Type[] array.
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false); }
		public static Object[] FindSceneObjectsOfType(Type type) { return Engine.FindAll(type, false); }
		public static Object FindObjectOfType(Type type) {
			Object[] all = Engine.FindAll(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		// Copy of a plain asset (Material, TextAsset...) with a fresh identity.
		internal Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}
	}
}
