/*
 * Component with empty Start and Update hooks and no state.
 */
using UnityEngine;

public class Storage : MonoBehaviour {
	
	void Start() {
		
		
	}
	
	void Update() {
		
		
	}
}
