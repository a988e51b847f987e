using UnityEngine;

/// <summary>
/// Hop quickly from point to point and sit still in between
/// </summary>
public class Goal_Frog : GoalComposite {
	private Vector2[] points;
	private int index = -1;

	public Goal_Frog(GameObject owner, Vector2[] points) : base(owner) {
		this.points = points;
	}

	public override void Activate() {
		Status = GoalStatus.active;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(points != null && points.Length > 0 && ProcessSubgoals() == GoalStatus.completed) {
			index = (index + 1) % points.Length;
			AddSubgoals(new Goal[]{
				new Goal_Seek(Owner, points[index], "jump", 120),
				new Goal_Idle(Owner, Random.Range(2f, 5f))
			});
		}
		return Status;
	}
}
