// Stand-in for Unity's Ray and RaycastHit (engine API), written for this project's scripts.
namespace UnityEngine {
	public struct Ray {
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
		public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
	}

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		/// <summary>
		/// This is always the collider's transform, whereas Unity gives the hit rigidbody's
		/// transform when there is one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
