/*
 * A one-shot goal that calls the bot's Unload on activation and completes at once, so Process
 * returns completed on its first call.
 */
using UnityEngine;

/// <summary>
/// Выгрузка брата из прицепа
/// </summary>
public class Goal_Unload : GoalComposite<AIBehaviour> {
	public Goal_Unload(GameObject owner) : base(owner) {
	}
	
	public override void Activate() {
		Status = GoalStatus.completed;
		Bot.Unload();
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
