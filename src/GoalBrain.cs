using UnityEngine;

/// <summary>
/// The root goal of an agent: processes whatever it is given and never completes
/// </summary>
public class GoalBrain : GoalComposite {
	public GoalBrain(GameObject owner) : base(owner) {
	}

	public override void Activate() {
		Status = GoalStatus.active;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		ProcessSubgoals();
		return Status;
	}
}
