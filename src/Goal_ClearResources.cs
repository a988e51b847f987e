/*
 * Empties the owner's AIBehaviour load inside Activate and marks itself completed there, so it
 * finishes as soon as it is activated.
 */
using UnityEngine;

/// <summary>
/// Empty what the unit carries
/// </summary>
public class Goal_ClearResources : GoalComposite<AIBehaviour> {
	public Goal_ClearResources(GameObject owner) : base(owner) {
	}

	public override void Activate() {
		Status = GoalStatus.completed;
		Bot.ClearResources();
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
