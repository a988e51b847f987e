/*
 * At start, gives this object's AIBehaviour a subgoal to follow the WayPoint found on toWaypoint.
 */
using UnityEngine;

public class TestPath : MonoBehaviour {

	public GameObject toWaypoint;

	// Use this for initialization
	void Start () {
		GetComponent<AIBehaviour> ().AddSubGoal (new Goal_FollowTo (gameObject, toWaypoint.GetComponent<WayPoint> ()));

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
