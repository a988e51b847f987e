/*
 * The game's string table: "key=value" lines of the TextAsset at Resources path Localization/en,
 * read with IniParser (no section header; blank lines and lines starting with # or ; are skipped).
 * An unknown key comes back unchanged, so text that is already translated, or has no key, passes
 * through. GetInstance reads the table again when the asset changes.
 */
using UnityEngine;

public class Localization
{
	private static Localization instance = null;

	private TextAsset asset;
	private IniParser table;

	private Localization(TextAsset asset)
	{
		this.asset = asset;
		table = new IniParser(asset);
	}

	public static Localization GetInstance()
	{
		TextAsset current = Resources.Load("Localization/en") as TextAsset;
		if (instance == null || instance.asset != current)
		{
			instance = new Localization(current);
		}
		return instance;
	}

	public string GetString(string key)
	{
		return key == null ? null : table.GetSetting("", key, key);
	}

	public static string _(string key)
	{
		return GetInstance().GetString(key);
	}
}
