using UnityEngine;

/// <summary>
/// An animal's walk over its points: seek the next point (or a random one) in its animation, rest a while, again
/// </summary>
public class Goal_Roam : GoalComposite {
	private Vector2[] points;
	private int index = -1;
	private string anim;
	private int speed;
	private float restMin, restMax;
	private bool randomPoint;

	public Goal_Roam(GameObject owner, Vector2[] points, string anim, int speed, float restMin, float restMax, bool randomPoint) : base(owner) {
		this.points = points;
		this.anim = anim;
		this.speed = speed;
		this.restMin = restMin;
		this.restMax = restMax;
		this.randomPoint = randomPoint;
	}

	public override void Activate() {
		Status = GoalStatus.active;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(points != null && points.Length > 0 && ProcessSubgoals() == GoalStatus.completed) {
			index = randomPoint ? Random.Range(0, points.Length) : (index + 1) % points.Length;
			AddSubgoals(new Goal[]{
				new Goal_Seek(Owner, points[index], anim, speed),
				new Goal_Idle(Owner, Random.Range(restMin, restMax))
			});
		}
		return Status;
	}
}
