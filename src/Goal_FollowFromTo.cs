/*
 * Walks the owner along a path from one GameObject to another. PathManager finds the path at
 * activation, a single Goal_FollowPath walks it, and this goal completes when that subgoal does.
 */
using UnityEngine;

public class Goal_FollowFromTo : GoalComposite<AIBehaviour> {
	private GameObject From, To;
	public Goal_FollowFromTo(GameObject owner, GameObject From, GameObject To) : base(owner) {
		this.From = From;
		this.To = To;
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		PathCollection path = PathManager.GetInstance().FindPath(From, To);
		AddSubgoal(new Goal_FollowPath(Owner, path));
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if( ProcessSubgoals() == GoalStatus.completed) {
			Status = GoalStatus.completed;
		}
		return Status;
	}
}
