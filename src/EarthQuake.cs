/*
 * Shakes the main camera by 10 units on x and y for two seconds.
 */
using UnityEngine;

public class EarthQuake : MonoBehaviour
{
  private void Start()
  {
    iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 10, "y", 10, "time", 2.0f));
  }
}
