// Stand-in for Unity's Collider and BoxCollider (engine API), written for this project's scripts.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;
		// World-space axis-aligned box; the base shape is a box around the object the size of its scale.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Abs(transform.lossyScale)); } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z)); }
	}

	// Box in the object's local space (rotation not applied). Until size is set, it wraps the object's Renderer bounds
	// (as Unity fits a new box to the renderer), or is a unit box when there is no Renderer.
	public sealed class BoxCollider : Collider {
		bool sizeSet;
		Vector3 sz = Vector3.one;
		public Vector3 center;

		public Vector3 size {
			get {
				if (sizeSet) return sz;
				Renderer r = GetComponent<Renderer>();
				if (r == null) return Vector3.one;
				Vector3 s = transform.lossyScale, b = r.bounds.size;
				return new Vector3(Div(b.x, s.x), Div(b.y, s.y), Div(b.z, s.z));
			}
			set { sz = value; sizeSet = true; }
		}
		static float Div(float a, float b) { return b == 0f ? 0f : System.Math.Abs(a / b); }

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				if (!sizeSet) {
					Renderer r = GetComponent<Renderer>();
					if (r != null) { Bounds rb = r.bounds; rb.center += Vector3.Scale(center, s); return rb; }
				}
				return new Bounds(transform.position + Vector3.Scale(center, s), Abs(Vector3.Scale(size, s)));
			}
		}
	}
}
