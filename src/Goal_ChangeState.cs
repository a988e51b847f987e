using UnityEngine;

/// <summary>
/// Set the unit's state (free for new tasks or busy)
/// </summary>
public class Goal_ChangeState : GoalComposite<AIBehaviour> {
	private AIBehaviour.States state;

	public Goal_ChangeState(GameObject owner, AIBehaviour.States state) : base(owner) {
		this.state = state;
	}

	public override void Activate() {
		Status = GoalStatus.completed;
		Bot.State = state;
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}
}
