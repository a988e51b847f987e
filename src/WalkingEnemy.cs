/*
 * Starts the patrol between two waypoints three frames after start, and replaces it with an idle
 * goal whenever a task is added.
 */
using UnityEngine;
using System.Collections;

public class WalkingEnemy : MonoBehaviour {
	public WayPoint wayPointStart;
	public WayPoint wayPointEnd;
	
	IEnumerator Start() {
		yield return null;
		yield return null;
		yield return null;
		GetComponent<AIBehaviour>().AddSubGoal(new Goal_WalkingEnemy(gameObject, wayPointStart, wayPointEnd));
	}
	
	void Update () {
	
	}
	
	void OnTaskAdded() {
			GetComponent<AIBehaviour>().Terminate();
			GetComponent<AIBehaviour>().AddSubGoal(new Goal_Idle(gameObject));
	}
}
