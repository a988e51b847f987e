/*
 * Spawns a click-to-continue prompt and finishes the step once the prompt's finished flag is set;
 * every object stays unlocked meanwhile.
 */
using UnityEngine;
using System.Collections;

public class DialogClick : BaseDialog
{
    IEnumerator Start()
	{
		GameObject clickToContinue = Instantiate(Resources.Load("UI/ClickToContinue")) as GameObject;
		ClickToContinue ctc = clickToContinue.GetComponent<ClickToContinue>();

		// wait a frame
		yield return null;

		while (!ctc.finished)
		{
			yield return null;
		}

		Finish();
	}

	public override bool IsUnlocked(GameObject go)
	{
		return true;
	}
}
