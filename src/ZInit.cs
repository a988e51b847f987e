/*
 * At scene start, adds ZUpdate depth sorting to every tk2d sprite that is not tagged Background
 * and does not already have one.
 */
using UnityEngine;

public class ZInit : MonoBehaviour
{
	void Start()
	{
		tk2dBaseSprite[] roomlist = FindObjectsOfType(typeof(tk2dBaseSprite)) as tk2dBaseSprite[];
		foreach (tk2dBaseSprite item in roomlist)
		{
			if (item.gameObject.tag != "Background" && item.GetComponent<ZUpdate>() == null)
			{
				item.gameObject.AddComponent<ZUpdate>();
			}
		}

		GameObject game = GameObject.Find("Game");

		// Passing true includes inactive children, which the FindObjectsOfType pass above skips.
		Transform[] objects = game.GetComponentsInChildren<Transform>(true);
		foreach (Transform item in objects)
		{
			tk2dBaseSprite tk2dSprite = item.GetComponent<tk2dBaseSprite>();
			if (tk2dSprite != null && tk2dSprite.gameObject.tag != "Background" && tk2dSprite.GetComponent<ZUpdate>() == null)
			{
				tk2dSprite.gameObject.AddComponent<ZUpdate>();
			}
		}
	}
}
