/*
 * A one-shot goal that completes on activation and destroys its owner's GameObject, so Process
 * returns completed on its first call.
 */
using UnityEngine;

public class Goal_Destroy : GoalComposite<AIBehaviour> {
	
	public Goal_Destroy(GameObject owner) : base(owner) {
	}
	
	public override void Activate() {
		Status = GoalStatus.completed;
		GameObject.Destroy(Owner);
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
