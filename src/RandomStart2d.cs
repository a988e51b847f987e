/*
 * Calls RandPass on the object's tk2dAnimatedSprite one frame after start, once other Start calls
 * of that frame have run.
 */
using UnityEngine;
using System.Collections;

public class RandomStart2d : MonoBehaviour {

	IEnumerator Start() {
		yield return null;
		GetComponent<tk2dAnimatedSprite>().RandPass();
	}
	
}
