/*
 * Keeps a unit idle until a progress starts on it, then clears its goals and plays a fight
 * animation facing the unit that started it.
 */
using UnityEngine;

public class EnemyStay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<AIBehaviour>().AddSubGoal(new Goal_Idle(gameObject));
	}
	
	void OnProgressStart(GameObject Unit) {
		AIBehaviour ai = GetComponent<AIBehaviour>();
		ai.Terminate();
		string fightAnim = ai.GetAnimationForDirection("fight", Unit.transform.position);
		ai.AddSubGoal(new Goal_PlayAnimation(gameObject, fightAnim));
	}
	
}
