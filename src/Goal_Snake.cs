using UnityEngine;

/// <summary>
/// Crawl slowly along its points, round and round
/// </summary>
public class Goal_Snake : GoalComposite {
	private Vector2[] points;
	private int index = -1;

	public Goal_Snake(GameObject owner, Vector2[] points) : base(owner) {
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
				new Goal_Seek(Owner, points[index], "crawl", 15),
				new Goal_Idle(Owner, Random.Range(0.5f, 1.5f))
			});
		}
		return Status;
	}
}
