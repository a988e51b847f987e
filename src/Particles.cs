/*
 * Starts hidden and tagged Background. OnTriggerAnimation shows the sprite and plays its
 * animation, and the sprite is hidden again when the clip completes.
 */
using UnityEngine;

public class Particles : MonoBehaviour
{
  private void Awake()
  {
    renderer.enabled = false;
    gameObject.tag = "Background";

    transform.localPosition = Vector3.back * 1f;
  }
  
  private void OnTriggerAnimation()
  {
    renderer.enabled = true;
    GetComponent<tk2dAnimatedSprite>().animationCompleteDelegate = OnAnimationComplete;
    GetComponent<tk2dAnimatedSprite>().Play();
  }

  private void OnAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
  {
    renderer.enabled = false;
  }
}
