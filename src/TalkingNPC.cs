/*
 * Keeps an NPC idle, switches it to a talk animation facing the unit whose progress starts on it,
 * and returns it to idle when the action completes. Both handlers clear its current goals first.
 */
using UnityEngine;

public class TalkingNPC : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<AIBehaviour>().AddSubGoal(new Goal_Idle(gameObject));
	}
	
	void OnProgressStart(GameObject Unit) {
		AIBehaviour ai = GetComponent<AIBehaviour>();
		ai.Terminate();
		string talkAnim = ai.GetAnimationForDirection("talk", Unit.transform.position);
		ai.AddSubGoal(new Goal_PlayAnimation(gameObject, talkAnim));
	}
	
	void OnActionComplete() {
		AIBehaviour ai = GetComponent<AIBehaviour>();
		ai.Terminate();
		GetComponent<AIBehaviour>().AddSubGoal(new Goal_Idle(gameObject));
	}
	
}
