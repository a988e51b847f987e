using UnityEngine;

/// <summary>
/// Celebrate the completed level: dance (or cheer) again and again
/// </summary>
public class Goal_Dance : GoalComposite<AIBehaviour> {
	public Goal_Dance(GameObject owner) : base(owner) {
	}

	public override void Activate() {
		Status = GoalStatus.active;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			AddSubgoals(new Goal[]{
				new Goal_PlayAnimation(Owner, GetDanceAnimation(), true),
				new Goal_Idle(Owner, Random.Range(1, 3))
			});
		}
		return Status;
	}

	private string GetDanceAnimation() {
		if(Bot.AnimExists("dance")) {
			return "dance";
		}
		// cheer facing the player
		string anim = Bot.GetAnimationForDirection("success", Owner.transform.position + Vector3.down * 10);
		return Bot.AnimExists(anim) ? anim : Bot.GetIdleAnimation();
	}
}
