/*
 * Emits count particles (50 by default) from the attached system once at start.
 */
using UnityEngine;

public class EmitOnStart : MonoBehaviour
{
  public int count = 50;
  
  private void Start()
  {
    particleSystem.Emit(count);
  }
}
