/*
 * Changes the sprite's x and y scale independently by up to plus or minus amount, and mirrors it
 * horizontally with even odds.
 */
using UnityEngine;

public class RandomScale : MonoBehaviour
{
  public float amount = 0.1f;

  private void Start()
  {
    tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();

    sprite.scale = sprite.scale + (Random.Range(-amount, amount) * Vector3.up) + (Random.Range(-amount, amount) * Vector3.right);

    if(Random.Range(0, 2) == 0)
    {
      sprite.scale = new Vector3(-sprite.scale.x, sprite.scale.y, sprite.scale.z);
    }
  }
}
