/*
 * Moves the owner onto a spot handed out by the target's PlaceController and records the place on
 * the bot. The goal completes when the seek subgoal completes.
 */
using UnityEngine;

/// <summary>
/// сесть на собственнное место
/// </summary>
public class Goal_TakePlace : GoalComposite<AIBehaviour> {
	private PlaceController placeObject;
	public Goal_TakePlace(GameObject owner, GameObject go) : base(owner) {
		placeObject = go.GetComponent<PlaceController>();
		// A target without a PlaceController gets one added, so any GameObject can be used.
		if(placeObject == null) {
			placeObject = go.AddComponent<PlaceController>();
		}
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		AddSubgoal(new Goal_SeekToPosition(Owner, placeObject.RegisterUnit(Owner)));
		Bot.TakePlace(placeObject.gameObject);
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if( ProcessSubgoals() == GoalStatus.completed) {
			Status = GoalStatus.completed;
		}
		return Status;
	}
}
