/*
 * Makes a light wander around its start position. Start randomises its scale and offset. The _Move
 * coroutine then repeatedly picks a random point within ±radius of the origin and steers toward
 * it.
 */
using UnityEngine;
using System.Collections;

public class SwampLight : MonoBehaviour {
    private Vector2 originalPosition;
    private Vector2 nextPoint;
    private Vector2 currentSpeed;
    public int radius = 30;
    
	void Start () {
        originalPosition = transform.position;
        
        float scale = UnityEngine.Random.Range(0.5f, 1.2f);
        transform.localScale = new Vector3(scale, scale, 1.0f);
        
        // Vector2 arithmetic followed by implicit conversion sets z to 0; integer Random.Range
        // gives whole-unit offsets from -radius up to radius-1.
        transform.position = originalPosition +  new Vector2(UnityEngine.Random.Range(-radius, radius), UnityEngine.Random.Range(-radius, radius));
        StartCoroutine("_Move");
	}
	
    IEnumerator _Move() {
        while (true) {
            // Vector2.zero serves as the marker for "no target point".
            if (nextPoint == Vector2.zero) {
                nextPoint = originalPosition + new Vector2(Random.Range(-radius, radius), Random.Range(-radius, radius));
            }
            else {
                Vector2 speedAdd = nextPoint - (Vector2)transform.position;
                currentSpeed = Vector2.Lerp(currentSpeed, speedAdd.normalized, Time.deltaTime*2.0f);
                // Speed scales with distance over half the radius: with radius 30, a point 15
                // units away is approached at full unit speed, and closer points more slowly.
                transform.position += (Vector3)currentSpeed*Time.deltaTime*(speedAdd.magnitude/(radius*0.5f));
                
                if (((Vector2)transform.position - nextPoint).magnitude < 5.0f) {
                    nextPoint = Vector2.zero;
                }
            }
            
            yield return null;
        }
    }
}
