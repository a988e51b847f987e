using UnityEngine;

/// <summary>
/// Crawl slowly along its points, round and round
/// </summary>
public class Goal_Snake : Goal_Roam {
	public Goal_Snake(GameObject owner, Vector2[] points) : base(owner, points, "crawl", 15, 0.5f, 1.5f, false) {
	}
}
