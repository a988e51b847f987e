/*
 * A one-shot goal that asks TaskManager to remove the master object from its running tasks on
 * activation, then completes at once, so Process returns completed on its first call.
 */
using UnityEngine;

public class Goal_RemoveFromRunningTasks : GoalComposite<AIBehaviour> {
	private GameObject masterObject;
	private bool isFirst;
	
	public Goal_RemoveFromRunningTasks(GameObject owner, GameObject masterObject) : base(owner) {
		this.masterObject = masterObject;
	}
	
	public override void Activate() {
		Status = GoalStatus.completed;
		TaskManager.GetInstance().RemoveFromRunningTasks(masterObject);
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
