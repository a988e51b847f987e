/*
 * Draws a fading trail behind targetSprite by spawning copies of its current frame as children
 * every 0.01 s, at most once per frame. It keeps the newest 8 copies and destroys itself when the
 * target is gone.
 */
using UnityEngine;

public class tk2dTrailParent : MonoBehaviour {
    public tk2dSprite targetSprite;
    private const float trailMaxInterval = 0.01f;
    private int length = 8;
    private float trailInterval = trailMaxInterval;
    
	void Start () {
	    ;
	}
	
	// Update is called once per frame
	void Update () {
        if (targetSprite == null || targetSprite.gameObject == null) {
            Destroy(this.gameObject);
            return;
        }
        
        if (trailInterval <= 0.0f && targetSprite.gameObject.active) {
            trailInterval = trailMaxInterval;
            
            // Copies are placed one unit further along z than the target.
            GameObject g = Instantiate(Resources.Load("Effects/TrailSprite"), targetSprite.transform.position + Vector3.forward, targetSprite.transform.rotation) as GameObject;
            tk2dSprite sprite = g.GetComponent<tk2dSprite>();
            sprite.SwitchCollectionAndSprite(targetSprite.collection, targetSprite.spriteId);
            sprite.scale = targetSprite.scale;
            sprite.transform.localScale = targetSprite.transform.localScale;
            g.transform.parent = transform;
        }
        
        int count = 0;
        foreach (Transform t in transform) {
            // Alpha rises with child index: the oldest copy is 0, and index 7 of 8 is about 0.29.
            t.GetComponent<tk2dSprite>().colorAlpha = ((float)count/length)/3.0f;
            count++;
        }
        
        count = transform.childCount;
        // When the target is inactive, the whole trail is cleared.
        while (count > length || (!targetSprite.gameObject.active && transform.childCount > 0)) {
            Transform spriteTransform = transform.GetChild(0);
            // Detaching first drops childCount at once, since Destroy only takes effect later in
            // the frame; without it this loop would never end.
            spriteTransform.parent = null;
            
            Destroy(spriteTransform.gameObject);
            count--;
        }
        
        trailInterval -= Time.deltaTime;
	}
}
