/*
 * Counts the given time down by frame delta time on each Process call and completes once it
 * reaches zero or less.
 */
using UnityEngine;

/// <summary>
/// Просто ждать в течении некоторого количество секунд
/// </summary>
public class Goal_WaitForSeconds : GoalComposite<AIBehaviour> {
	
	protected float time;
	
	public Goal_WaitForSeconds(GameObject owner, float time) : base(owner) {
		this.time = time;
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		// A zero or negative time completes on the first call.
		time -= Time.deltaTime;
		if(time <= 0) {
			Status = GoalStatus.completed;
		}
		return Status;
	}
}
