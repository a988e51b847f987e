using UnityEngine;

/// <summary>
/// Scuttle from point to point, resting a little at each
/// </summary>
public class Goal_Crab : GoalComposite {
	private Vector2[] points;
	private int index = -1;

	public Goal_Crab(GameObject owner, Vector2[] points) : base(owner) {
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
				new Goal_Seek(Owner, points[index], "walk", 40),
				new Goal_Idle(Owner, Random.Range(1f, 3f))
			});
		}
		return Status;
	}
}
