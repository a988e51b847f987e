/*
 * State of a building: available is false while it burns (Fire), so the units living there take no
 * jobs; inProgress is true while it is being upgraded, so towers cannot hit it.
 */
using UnityEngine;

public class Building : MonoBehaviour {
	
	public bool available = true;
	public bool inProgress = false;
	
	void OnUpgradeStart() {
		inProgress = true;
	}
	
	void OnUpgrade(int level) {
		inProgress = false;
	}
}
