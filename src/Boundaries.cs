using System;
using UnityEngine;

// World-space bounds of an object together with its (active) children, for laying out popups,
// arrows and goal lists.
public static class Boundaries {
	// Layout bounds: every renderer counts, shown or hidden. An object without any renderer gives
	// an empty box at its own position.
	public static Bounds GetBounds(GameObject go) {
		Bounds empty = new Bounds();
		empty.center = go.transform.position;
		return Combine(go, false, empty);
	}

	// What is drawn: only enabled renderers count. Nothing drawn gives an empty box at the origin
	// (callers test for a zero size).
	public static Bounds GetRenderBounds(GameObject go) {
		return Combine(go, true, new Bounds());
	}

	static Bounds Combine(GameObject go, bool onlyEnabled, Bounds empty) {
		bool found = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
			if (onlyEnabled && !r.enabled) continue;
			Bounds b = r.bounds;
			if (!found) {
				min = b.min;
				max = b.max;
				found = true;
			} else {
				min = new Vector3(Math.Min(min.x, b.min.x), Math.Min(min.y, b.min.y), Math.Min(min.z, b.min.z));
				max = new Vector3(Math.Max(max.x, b.max.x), Math.Max(max.y, b.max.y), Math.Max(max.z, b.max.z));
			}
		}
		if (!found) return empty;
		Bounds result = new Bounds();
		result.center = (min + max) / 2f;
		result.size = max - min;
		return result;
	}
}
