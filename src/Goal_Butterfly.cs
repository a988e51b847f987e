/*
 * Keeps the owner flying with no end: whenever its Goal_Seek subgoal is done, it picks a random
 * point within radius of center and flies there.
 */
using UnityEngine;

/// <summary>
/// Flutter from one random point to another around a center
/// </summary>
public class Goal_Butterfly : GoalComposite {
	private Vector3 center;
	private int radius;

	public Goal_Butterfly(GameObject owner, Vector3 center, int radius) : base(owner) {
		this.center = center;
		this.radius = radius;
	}

	public override void Activate() {
		Status = GoalStatus.active;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			// Polar pick: angle 90° and distance 4 give (center.x, center.y + 4), and center.z is
			// not used.
			float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
			float distance = Random.Range(0f, radius);
			Vector2 point = new Vector2(center.x + Mathf.Cos(angle) * distance, center.y + Mathf.Sin(angle) * distance);
			AddSubgoal(new Goal_Seek(Owner, point, "fly", 30));
		}
		return Status;
	}
}
