/*
 * Puts the enemy's AIBehaviour on a Goal_Enemy wander around its waypoint three frames after
 * start, and switches it to idle whenever a task is added.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {
	public WayPoint wayPoint;
	
	IEnumerator Start() {
		yield return null;
		yield return null;
		yield return null;
		GetComponent<AIBehaviour>().AddSubGoal(new Goal_Enemy(gameObject, wayPoint));
	}
	
	void Update () {
	
	}
	
	void OnTaskAdded() {
			GetComponent<AIBehaviour>().Terminate();
			GetComponent<AIBehaviour>().AddSubGoal(new Goal_Idle(gameObject));
	}
}
