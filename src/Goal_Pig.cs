using UnityEngine;

/// <summary>
/// Stroll to a random point of its own, then stand there a while
/// </summary>
public class Goal_Pig : Goal_Roam {
	public Goal_Pig(GameObject owner, Vector2[] points) : base(owner, points, "walk", 30, 2f, 6f, true) {
	}
}
