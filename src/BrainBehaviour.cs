using UnityEngine;

/// <summary>
/// An agent driven by a goal brain alone (the ambient animals): the brain is made in Awake,
/// so Start can give it goals, and processed every FixedUpdate
/// </summary>
public class BrainBehaviour : MonoBehaviour {
	protected GoalBrain brain;

	protected void Awake() {
		brain = new GoalBrain(gameObject);
	}

	protected void FixedUpdate() {
		brain.Process();
	}
}
