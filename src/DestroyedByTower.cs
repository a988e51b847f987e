/*
 * The ruin left where a TowerTarget was destroyed. When the repair job on it completes
 * (OnActionComplete), the original comes back and the ruin goes away.
 */
using UnityEngine;

public class DestroyedByTower : MonoBehaviour {
	
	public TowerTarget original;
	
	void OnActionComplete() {
		if(original != null) {
			original.Restore();
		}
		Destroy(gameObject);
	}
}
