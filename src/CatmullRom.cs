using UnityEngine;

// Catmull-Rom splines for the map's road.
public static class CatmullRom {
	const int POINTS = 20;

	// Builds the curve from p1 to p2 (anchor1 and anchor2 are the neighbouring points that shape
	// it; pass p1 or p2 again at the ends of a road) as a line drawn with the given material.
	// drawAnchors also draws the two anchor legs as debug lines.
	public static GameObject CreateSpline(Vector2 anchor1, Vector2 p1, Vector2 p2, Vector2 anchor2, Material material, bool drawAnchors) {
		GameObject go = new GameObject("Spline");
		LineRenderer line = go.AddComponent<LineRenderer>();
		line.material = material;
		line.SetVertexCount(POINTS + 1);
		for (int i = 0; i <= POINTS; i++) {
			float t = (float)i / POINTS;
			line.SetPosition(i, new Vector3(Point(anchor1.x, p1.x, p2.x, anchor2.x, t), Point(anchor1.y, p1.y, p2.y, anchor2.y, t), 0));
		}
		if (drawAnchors) {
			Debug.DrawLine(anchor1, p1, Color.yellow);
			Debug.DrawLine(p2, anchor2, Color.yellow);
		}
		return go;
	}

	// One coordinate of the (uniform) Catmull-Rom segment between b and c at t in 0..1.
	static float Point(float a, float b, float c, float d, float t) {
		return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t * t + (3f * b - a - 3f * c + d) * t * t * t);
	}
}
