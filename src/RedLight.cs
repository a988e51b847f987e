/*
 * Once target is assigned, flies the object along a curved path to the target over 3 seconds. It
 * then shakes the target, hides itself apart from its explode child, notifies an MOActivator, and
 * destroys itself 5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class RedLight : MonoBehaviour {
    public GameObject target;
    private bool running = false;
    
	void Start () {
		transform.FindChild("explode").gameObject.SetActiveRecursively(false);
	}
        
	void Update () {
        if (target != null && !running) {
            Vector3 endPosition = target.transform.position;
            Vector3 bounceBack = target.transform.position - transform.position;
            // The middle waypoint is the target's position offset by up to 100 units in x and y,
            // so the path swings sideways before ending on the target.
            Vector3 bounceBack2 = transform.position + bounceBack + Vector3.up * Random.Range(-100, 100) + Vector3.left * Random.Range(-100, 100);
            
            Vector3[] path = new Vector3[] { transform.position, bounceBack2, endPosition };
            
            iTween.MoveTo(gameObject, iTween.Hash("time", 3.0f, "easetype", iTween.EaseType.easeInCubic, "path", path, "oncomplete", "OnMoveComplete"));
            
            // Prevents a new tween from starting on later frames.
            running = true;
        }
	}
    
    void OnMoveComplete() {
        StartCoroutine(Finish());
        
        // Action complete        
        MOActivator mo = GetComponent<MOActivator>();
        if (mo != null) {
            // SendMessage reaches every component on this object, so a GoalCompleter here is
            // marked complete too.
            mo.SendMessage("OnActionComplete");
        }
    }
    
    IEnumerator Finish() {
        iTween.ShakeScale(target, iTween.Hash("time", 0.5f, "x", 0.05f, "y", 0.05f));
        renderer.enabled = false;
        
        foreach (Transform t in transform) {
            t.gameObject.SetActiveRecursively(false);            
        }
        
        // The explode child was deactivated along with the other children, so it is re-enabled
        // after that loop.
        transform.FindChild("explode").gameObject.renderer.enabled = true;
        transform.FindChild("explode").gameObject.active = true;
        yield return new WaitForSeconds(5.0f);
        
        Destroy(gameObject);
    }
}
