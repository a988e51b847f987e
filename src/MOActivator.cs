/*
 * Completes the jobs of other objects: when its own object completes (OnActionComplete, e.g. from
 * RedLight or a MultiplyActivator), it sends OnActionComplete to each target as if units had
 * finished the work there.
 */
using UnityEngine;

[AddComponentMenu("Game Design/Master Object Activator")]
public class MOActivator : MonoBehaviour {
	
	public GameObject[] targets;
	
	void OnActionComplete() {
		if(targets == null) return;
		foreach(GameObject go in targets) {
			if(go != null) {
				go.SendMessage("OnActionComplete", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
