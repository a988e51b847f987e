/*
 * Drops the panel in from 100 units above its resting spot with a one-second bounce after a
 * one-second delay.
 */
using UnityEngine;

public class PanelShow : MonoBehaviour
{
  private void Start()
  {
    Vector3 position = GetOriginalPosition();

    transform.position = position + Vector3.up * 100;
    iTween.MoveTo(gameObject, iTween.Hash("time", 1.0f, "position", position, "delay", 1.0f, "easeType", iTween.EaseType.easeOutBounce));
  }
  
  /// <summary>
  /// The resting spot centres the panel's bounds on x 0 and puts their top edge at the screen's top
  /// edge, at z -4000.
  /// </summary>
  public Vector3 GetOriginalPosition()
  {
    Vector3 position = new Vector3();
    
    Bounds bounds = Boundaries.GetBounds(gameObject);
    Vector2 center = new Vector2(bounds.center.x - transform.position.x, bounds.center.y - transform.position.y);
    
    position.x = -center.x;
    
    Vector3 screenTop = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
    position.y = screenTop.y - center.y - bounds.size.y / 2;
    
    position.z = -4000;
    
    return position;
  }
}
