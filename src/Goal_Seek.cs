using UnityEngine;

/// <summary>
/// Go straight to a point at a given speed, playing the animation of that direction
/// </summary>
public class Goal_Seek : GoalComposite<AIBehaviour> {
	protected Vector2 target;
	protected string animation;
	protected float speed;

	public Goal_Seek(GameObject owner, Vector2 target, string animation, int speed) : base(owner) {
		this.target = target;
		this.animation = animation;
		this.speed = speed;
	}

	public override void Activate() {
		Status = GoalStatus.active;
		PlayClip(GetAnimationForDirection(animation));
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(Status == GoalStatus.active) {
			Vector3 pos = Owner.transform.position;
			Vector2 next = Vector2.MoveTowards(pos, target, GetSpeed() * Time.deltaTime);
			Owner.transform.position = new Vector3(next.x, next.y, pos.z);
			if(Vector2.Distance(next, target) < 0.01f) {
				Status = GoalStatus.completed;
			}
		}
		return Status;
	}

	protected virtual float GetSpeed() {
		return speed;
	}

	/// <summary>
	/// The clip of anim for the way to the target (the unit's own choice when the owner is a unit)
	/// </summary>
	protected string GetAnimationForDirection(string anim) {
		if(Bot != null) {
			return Bot.GetAnimationForDirection(anim, target);
		}
		float x = target.x - Owner.transform.position.x;
		float y = target.y - Owner.transform.position.y;
		string dir = Mathf.Abs(x) > Mathf.Abs(y) ? (x < 0 ? "left" : "right") : (y > 0 ? "up" : "down");
		return HasClip(anim + "_" + dir) ? anim + "_" + dir : anim;
	}
}
