/*
 * The highest building level each scene allows: "scene=level" lines of the TextAsset at Resources
 * path Levels/building_max_level, read with IniParser (no section header), e.g. level_3=2. A scene
 * not listed, or no asset at all, has no limit (-1). GetInstance reads the file again when the
 * asset changes.
 */
using UnityEngine;

public class BuildingMaxLevelManager
{
	private static BuildingMaxLevelManager instance = null;

	private TextAsset asset;
	private IniParser table;

	private BuildingMaxLevelManager(TextAsset asset)
	{
		this.asset = asset;
		table = new IniParser(asset);
	}

	public static BuildingMaxLevelManager GetInstance()
	{
		TextAsset current = Resources.Load("Levels/building_max_level") as TextAsset;
		if (instance == null || instance.asset != current)
		{
			instance = new BuildingMaxLevelManager(current);
		}
		return instance;
	}

	public int GetMaxLevel(string level)
	{
		string value = table.GetSetting("", level);
		return string.IsNullOrEmpty(value) ? -1 : int.Parse(value);
	}
}
