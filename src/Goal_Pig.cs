using UnityEngine;

/// <summary>
/// Stroll to a random point of its own, then stand there a while
/// </summary>
public class Goal_Pig : GoalComposite {
	private Vector2[] points;

	public Goal_Pig(GameObject owner, Vector2[] points) : base(owner) {
		this.points = points;
	}

	public override void Activate() {
		Status = GoalStatus.active;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(points != null && points.Length > 0 && ProcessSubgoals() == GoalStatus.completed) {
			AddSubgoals(new Goal[]{
				new Goal_Seek(Owner, points[Random.Range(0, points.Length)], "walk", 30),
				new Goal_Idle(Owner, Random.Range(2f, 6f))
			});
		}
		return Status;
	}
}
