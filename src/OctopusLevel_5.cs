/*
 * On task completion plays the "bridge" animation; when it finishes, detaches this object from its
 * path waypoint and triggers a path update.
 */
using UnityEngine;

public class OctopusLevel_5 : MonoBehaviour {

    void Start () {
    
    }

    void OnTaskComplete()
    {
        GetComponent<tk2dAnimatedSprite>().Play("bridge");
        GetComponent<tk2dAnimatedSprite>().animationCompleteDelegate = OnAnimationComplete;
    }

    void OnAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
    {
        PathManager.GetInstance().FindGameObjectWayPoint(gameObject).DetachGameObject(gameObject);
        PathManager.GetInstance().UpdateEvent();
    }
}
