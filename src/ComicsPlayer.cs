/*
 * Plays the intro comic one panel at a time. Each panel zooms slowly for timeToNextPart seconds,
 * or until skipped, then fades out before the next one starts. After the last panel it loads
 * nextScene through the Preloader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ComicsPlayer : MonoBehaviour
{
	public string nextScene = "level_1";

	private bool finished = false;
	private bool skipscene = false;
	private bool skipall = false;
	private float timeToNextPart = 10.0f;

	private List<GameObject> partList = new List<GameObject>();

	void Start()
	{
		foreach (tk2dTextMesh tm in GetComponentsInChildren<tk2dTextMesh>())
		{
			tm.maxLineLength = 80;
		}

		// part list
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			Vector3 pos = child.position;
			// Later children get a larger z, so the panels stack in child order.
			pos.z += i;
			child.position = pos;

			partList.Add(child.gameObject);
			child.gameObject.SetActiveRecursively(false);
		}
	
		StartCoroutine(ShowParts());
	}

	IEnumerator ShowParts()
	{
		while (partList.Count > 0 && !skipall)
		{
			partList[0].SetActiveRecursively(true);

			GameObject childText = partList[0].transform.GetChild(0).gameObject;
			// Detaching the caption keeps it out of the panel's scale tween.
			childText.transform.parent = transform;

			iTween.ScaleTo(partList[0], iTween.Hash("time", 10.0f, "x", 1.05f, "y", 1.05f, "easetype", iTween.EaseType.linear));

			float timeout = 0;
			while (timeout < timeToNextPart && !skipscene && !skipall)
			{
				timeout += Time.deltaTime;
				yield return null;
			}

			SoundPlayer.GetInstance().PlaySound("brifing");

			partList[0].GetComponent<tk2dBaseSprite>().FadeFromTo(1.0f, 0.0f, 1.0f);
			childText.SetActiveRecursively(false);

			partList.RemoveAt(0);

			// Reset so that a skip shortens only the current panel.
			skipscene = false;
		}

		Finish();
	}

	void Update()
	{
	}

	void SkipScene()
	{
		skipscene = true;
	}

	void Finish()
	{
		// This guard makes sure the next scene is requested only once.
		if (!finished)
		{
			finished = true;
			Preloader.GetInstance().LoadLevel(nextScene);
			iTween.Stop(gameObject);
		}
	}
}
