/*
 * Runs the goals a master object hands out for this unit's task, then reports the result and sends
 * the unit home. Activate notifies the task marker and queues those goals. Once they complete,
 * Process records the master as the bot's latest process.
 */
using UnityEngine;

public class Goal_ProcessSlave : GoalComposite<AIBehaviour> {
	private GameObject masterObject;
	private Task task;
	private bool isFirst;
	
	public Goal_ProcessSlave(GameObject owner, Task task) : base(owner) {
		masterObject = task.target;
		this.task = task;
	}
	
	public override void Activate() {
		isFirst = masterObject.GetComponent<MasterObject>().IsFirstUnit(Owner);
		Status = GoalStatus.active;

		TaskMarker tm = masterObject.GetComponentInChildren<TaskMarker>();
		if(tm != null) {
			tm.SendMessage("OnSlaveGot");
		}
		
		AddSubgoals(masterObject.GetComponent<MasterObject>().GetGoals(Owner, task));
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if( ProcessSubgoals() == GoalStatus.completed) {
			Bot.latestProcess = masterObject;
			Status = GoalStatus.completed;
			MasterObject mo = masterObject.GetComponent<MasterObject>();
			// Completion is reported when the master is not in switch mode, or when the bot's type
			// matches the resource's optimal type; otherwise the master is only unlocked.
			if((!mo.switchMode) ||
			   (mo.switchMode && mo.GetComponent<Resource>().optimalType == Bot.Type)) {
					// Only the first unit loads resources and sends the action and task messages;
					// every unit sends the broadcast and post-action messages.
					if(isFirst) {
						Bot.LoadResources(masterObject);
						masterObject.SendMessage("OnPreActionComplete", Owner, SendMessageOptions.DontRequireReceiver);
						masterObject.SendMessage("OnActionComplete", Owner, SendMessageOptions.DontRequireReceiver);
						masterObject.SendMessage("OnTaskComplete", task, SendMessageOptions.DontRequireReceiver);
					}
					
					if(masterObject != null) {
						masterObject.SendMessage("OnActionCompleteBroadcast", Owner, SendMessageOptions.DontRequireReceiver);
					}
					
					if(masterObject != null) {
						masterObject.SendMessage("OnPostActionComplete", Owner, SendMessageOptions.DontRequireReceiver);
					}
				}else{
					mo.locked = false;
				}
			Bot.Terminate();
			Bot.AddSubGoal(new Goal_ReturnHome(Owner));
		}
		return Status;
	}
}
