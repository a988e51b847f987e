using UnityEngine;

/// <summary>
/// Scuttle from point to point, resting a little at each
/// </summary>
public class Goal_Crab : Goal_Roam {
	public Goal_Crab(GameObject owner, Vector2[] points) : base(owner, points, "walk", 40, 1f, 3f, false) {
	}
}
