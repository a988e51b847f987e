/*
 * The main goal for a unit with a task marks the bot busy, then queues walking to the task's
 * target, removing it from running tasks, taking a place there and processing the task. For task
 * type 0 the unit also waits for the other required units before processing; other types skip that
 * wait.
 */
using UnityEngine;

/// <summary>
/// Главная задача для второго типа
/// </summary>
public class Goal_Slave : GoalComposite<AIBehaviour> {
	protected GameObject masterObject;
	protected Task task;
	
	public Goal_Slave(GameObject owner, Task task) : base(owner) {
		masterObject = task.target;
		this.task = task;
	}
	
	public override void Activate() {
		Bot.State = AIBehaviour.States.STATE_BUSY;
		if(task.type == 0) {
			AddSubgoals(new Goal[]{
				new Goal_FollowTo(Owner, masterObject),
				new Goal_RemoveFromRunningTasks(Owner, masterObject),
				new Goal_TakePlace(Owner, masterObject),
				new Goal_WaitingAnother(Owner, masterObject),
				new Goal_ProcessSlave(Owner, task)
			});
		}else{
			AddSubgoals(new Goal[]{
				new Goal_FollowTo(Owner, masterObject),
				new Goal_RemoveFromRunningTasks(Owner, masterObject),
				new Goal_TakePlace(Owner, masterObject),
				new Goal_ProcessSlave(Owner, task)
			});
		}
		
		Status = GoalStatus.active;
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
