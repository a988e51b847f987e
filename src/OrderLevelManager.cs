/*
 * The order in which the level scenes are played, which the map and the briefing follow: one
 * scene name per line of the TextAsset at Resources path Levels/order (blank lines and lines
 * starting with # are skipped). Indices are 0-based; a name or index outside the list gives -1 or
 * null. GetInstance reads the list again when the asset changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrderLevelManager
{
	private static OrderLevelManager instance = null;

	private TextAsset asset;
	private List<string> levels = new List<string>();

	private OrderLevelManager(TextAsset asset)
	{
		this.asset = asset;
		if (asset == null)
		{
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			string level = line.Trim();
			if (level != "" && !level.StartsWith("#"))
			{
				levels.Add(level);
			}
		}
	}

	public static OrderLevelManager GetInstance()
	{
		TextAsset current = Resources.Load("Levels/order") as TextAsset;
		if (instance == null || instance.asset != current)
		{
			instance = new OrderLevelManager(current);
		}
		return instance;
	}

	public string GetLevelAt(int index)
	{
		return index >= 0 && index < levels.Count ? levels[index] : null;
	}

	public int GetLevelIndex(string level)
	{
		return levels.IndexOf(level);
	}

	public string GetPrevLevel(string level)
	{
		int index = GetLevelIndex(level);
		return index > 0 ? levels[index - 1] : null;
	}

	public string GetNextLevel(string level)
	{
		int index = GetLevelIndex(level);
		return index >= 0 ? GetLevelAt(index + 1) : null;
	}
}
