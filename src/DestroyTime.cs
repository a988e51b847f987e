/*
 * Counts the timeout down every frame in a coroutine and then destroys the object. A timeout of
 * zero falls back to the attached particle system's duration.
 */
using System.Collections;
using UnityEngine;

public class DestroyTime : MonoBehaviour
{
  public float timeout = 0;

  private void Start()
  {
    if (timeout == 0 && particleSystem != null)
    {
      timeout = particleSystem.duration;
    }

    StartCoroutine(AutoDestroy());
  }

  private IEnumerator AutoDestroy()
  {
    while (timeout > 0)
    {
      timeout = timeout - Time.deltaTime;

      yield return null;
    }

    Destroy(gameObject);
  }
}
