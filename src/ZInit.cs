/*
 * At scene start, adds ZUpdate depth sorting to every tk2d sprite that is not tagged Background
 * and does not already have one.
 */
using UnityEngine;

public class ZInit : MonoBehaviour
{
	void Start()
	{
		tk2dBaseSprite[] sprites = FindObjectsOfType(typeof(tk2dBaseSprite)) as tk2dBaseSprite[];
		foreach (tk2dBaseSprite item in sprites)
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
			tk2dBaseSprite sprite = item.GetComponent<tk2dBaseSprite>();
			if (sprite != null && sprite.gameObject.tag != "Background" && sprite.GetComponent<ZUpdate>() == null)
			{
				sprite.gameObject.AddComponent<ZUpdate>();
			}
		}
	}
}
