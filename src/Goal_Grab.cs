/*
 * Completes on activation without doing anything, so Process returns completed on its first call.
 */
using UnityEngine;

public class Goal_Grab : GoalComposite<AIBehaviour> {
	
	public Goal_Grab(GameObject owner, GameObject target) : base(owner) {
		
	}
	
	public override void Activate() {
		Status = GoalStatus.completed;
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
