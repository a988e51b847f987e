/*
 * Waits time whole seconds after starting, then finishes the dialog step.
 */
using UnityEngine;
using System.Collections;

public class DialogWaiter : BaseDialog 
{
  public int time = 0;
  
  private IEnumerator Start ()
  {
    yield return new WaitForSeconds(time);

    Finish();
  }
}
