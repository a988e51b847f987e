/*
 * The enemy's top-level goal marks the bot busy, then runs a wander toward the stored waypoint
 * followed by an idle. It completes once that subgoal sequence completes.
 */
using UnityEngine;

public class Goal_Enemy : GoalComposite<AIBehaviour> {
	public WayPoint wp;
	public Goal_Enemy(GameObject owner, WayPoint enemyWayPoint) : base(owner) {
		wp = enemyWayPoint;
	}
	
	public override void Activate() {
		Bot.State = AIBehaviour.States.STATE_BUSY;
		AddSubgoals(new Goal[]{
			new Goal_Wandering(Owner, wp),
			new Goal_Idle(Owner)
		});
		Status = Goal.GoalStatus.active;
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			Status = GoalStatus.completed;
		}
		return Status;
	}
	
	public override void Terminate() {
		base.Terminate();
	}

}
