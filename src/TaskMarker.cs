/*
 * The marker TaskManager puts on a job's target. It goes away when a unit takes the job or the job
 * is cancelled (OnSlaveGot); it leaves its parent at once, so the target's next marker is found next.
 */
using UnityEngine;

public class TaskMarker : MonoBehaviour {
	
	void OnSlaveGot() {
		transform.parent = null;
		Destroy(gameObject);
	}
}
