using UnityEngine;

/// <summary>
/// Hop quickly from point to point and sit still in between
/// </summary>
public class Goal_Frog : Goal_Roam {
	public Goal_Frog(GameObject owner, Vector2[] points) : base(owner, points, "jump", 120, 2f, 5f, false) {
	}
}
