/*
 * Plays the owner's idle clip, or plain "idle" without an AIBehaviour, and stays active; the timed
 * form counts its seconds down and then completes.
 */
using UnityEngine;

/// <summary>
/// Stand idle: forever, or for some seconds
/// </summary>
public class Goal_Idle : GoalComposite<AIBehaviour> {
	private float time;
	private bool forever;

	public Goal_Idle(GameObject owner) : base(owner) {
		forever = true;
	}

	public Goal_Idle(GameObject owner, float time) : base(owner) {
		this.time = time;
	}

	public override void Activate() {
		Status = GoalStatus.active;
		PlayClip(Bot != null ? Bot.GetIdleAnimation() : "idle");
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(!forever) {
			time -= Time.deltaTime;
			// A time of 0 or less completes on the first Process call.
			if(time <= 0) {
				Status = GoalStatus.completed;
			}
		}
		return Status;
	}
}
