// Stand-in for Unity's Bounds (engine API), written for this project's scripts.
using System;

namespace UnityEngine {
	// Axis-aligned box.
	public struct Bounds {
		Vector3 c, ext;
		public Bounds(Vector3 center, Vector3 size) { c = center; ext = size * 0.5f; }

		public Vector3 center { get { return c; } set { c = value; } }
		public Vector3 size { get { return ext * 2f; } set { ext = value * 0.5f; } }
		public Vector3 extents { get { return ext; } set { ext = value; } }
		public Vector3 min { get { return c - ext; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return c + ext; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { ext = (max - min) * 0.5f; c = min + ext; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public bool Contains(Vector3 p) {
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		// Slab test; distance is where the ray enters the box (0 when it starts inside).
		public bool IntersectRay(Ray ray, out float distance) {
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (Math.Abs(di) < 1e-8f) { if (oi < l || oi > h) { distance = 0f; return false; } continue; }
				float a = (l - oi) / di, b = (h - oi) / di;
				if (a > b) { float s = a; a = b; b = s; }
				t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
			}
			distance = Math.Max(t0, 0f);
			return t0 <= t1 && t1 >= 0f;
		}

		public override string ToString() { return "Center: " + c + ", Extents: " + ext; }
	}
}
