using UnityEngine;

/// <summary>
/// Make the unit count (or stop counting) as carrying resources
/// </summary>
public class Goal_SetForceHaveResource : GoalComposite<AIBehaviour> {
	private bool value;

	public Goal_SetForceHaveResource(GameObject owner, bool value) : base(owner) {
		this.value = value;
	}

	public override void Activate() {
		Status = GoalStatus.completed;
		Bot.forceHaveResource = value;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
