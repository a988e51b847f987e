using UnityEngine;

/// <summary>
/// Leave the place the unit has taken in a building
/// </summary>
public class Goal_FreePlace : GoalComposite<AIBehaviour> {
	public Goal_FreePlace(GameObject owner) : base(owner) {
	}

	public override void Activate() {
		Status = GoalStatus.completed;
		Bot.FreePlace();
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
