/*
 * Empty marker component: GestureListener finds every object carrying one and sends it an
 * OnGesture message.
 */
using UnityEngine;

public class GestureEventListener : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
