/*
 * Manages a group of child sprites drawn at half alpha. Activating detaches them from this object
 * so they stop following its transform. Deactivating makes them transparent, parents them back and
 * hides the whole group after one second. The sprites are collected only once, and destroying this
 * object also destroys any that still exist.
 */
using System.Collections;
using UnityEngine;

public class Dust : MonoBehaviour
{
  private tk2dBaseSprite[] sprites;

  private void Awake()
  {

  }

  private void Start()
  {
    InitSprites();
  }

  private void Update()
  {

  }

  private void InitSprites()
  {
    if (sprites == null)
    {
      sprites = GetComponentsInChildren<tk2dBaseSprite>();

      foreach (tk2dBaseSprite sprite in sprites)
      {
        if (sprite != null)
        {
          sprite.colorAlpha = 0.5f;
        }
      }
    }
  }

  public void FadeInAndActivate()
  {
    if (sprites == null)
    {
      InitSprites();
    }

    foreach (tk2dBaseSprite sprite in sprites)
    {
      sprite.colorAlpha = 0.5f;

      sprite.gameObject.SetActiveRecursively(true);
      sprite.transform.parent = null;
    }

    gameObject.SetActiveRecursively(true);
  }

  public void FadeOutAndDeactivate()
  {
    // Started by name, so StopCoroutine with the same string can cancel it.
    StartCoroutine("_FadeOutAndDeactivate");
  }

  private IEnumerator _FadeOutAndDeactivate()
  {
    foreach (tk2dBaseSprite sprite in sprites)
    {
      sprite.colorAlpha = 0f;
      sprite.transform.parent = transform;
    }

    yield return new WaitForSeconds(1);

    gameObject.SetActiveRecursively(false);
  }

  void OnDestroy()
  {
    if (sprites != null)
    {
      foreach (tk2dBaseSprite sprite in sprites)
      {
        if (sprite != null)
        {
          Destroy(sprite.gameObject);
        }
      }
    }
  }
}
