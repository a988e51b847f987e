// Stand-in for Unity's Physics raycasts (engine API), written for this project's scripts.
namespace UnityEngine {
	public static class Physics {
		// Nearest enabled collider on an active object whose box the ray enters (rays starting inside a box miss it, as in Unity).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = (Collider)o;
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				Bounds b = c.bounds;
				float d;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d >= best) continue;
				best = d;
				hitInfo.collider = c; hitInfo.distance = d; hitInfo.point = ray.GetPoint(d);
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
	}
}
