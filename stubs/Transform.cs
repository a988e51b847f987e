// Stand-in for Unity's Transform (engine API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	// Local position/rotation/scale under a parent; world values compose the parents' (position = parent position + parent rotation * (parent scale * local)).
	public sealed class Transform : Component, IEnumerable {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		/// <summary>
		/// The local rotation setter and getter are internal here, whereas Unity's Transform makes
		/// localRotation public to every script.
		/// </summary>
		internal Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position {
			get { return (object)parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPos); }
			set { localPos = (object)parentTransform == null ? value : Divide(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale); }
		}
		public Quaternion rotation {
			get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		static Vector3 Divide(Vector3 v, Vector3 s) {
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// Reparenting keeps the world position, rotation and scale, as Unity does.
		public Transform parent {
			get { return parentTransform; }
			set {
				if (value == parentTransform) return;
				for (Transform t = value; (object)t != null; t = t.parentTransform)
					if (t == this) { Debug.LogError("Can't parent " + name + " under its own child"); return; }
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				List<GameObject> tree = new List<GameObject>();
				Engine.Collect(go, tree);
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				localScl = (object)parentTransform == null ? scale : Divide(scale, parentTransform.lossyScale);
				foreach (GameObject g in tree) Engine.Sync(g);
			}
		}
		internal void SetParentRaw(Transform value) {
			if ((object)parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// Direct child by name (inactive ones too); "A/B" walks down a path.
		public Transform FindChild(string name) {
			Transform cur = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in cur.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		// Children in order; a copy, so the loop may reparent or destroy them.
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
