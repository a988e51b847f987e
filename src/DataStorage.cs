/*
 * Keeps key/value data in two hashtables: a global config saved to config.dat and the current
 * profile's data saved to a file named after that profile's index in the profile list. The profile
 * list is kept in the config as one newline-separated string. Typed getters and setters put the
 * current profile name and "_" in front of each key. Every set writes its file straight away.
 * Value setters also send OnDataStorageChanged to the GameObjects in the static listener list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;

[ExecuteInEditMode]
public class DataStorage : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. Later components that find it already set destroy their GameObject.
	/// </summary>
	static DataStorage instance = null;

	public string _currentProfile = null; 
	/// <summary>
	/// The setter saves the name as "latest_profile" in the config and reloads the profile data.
	/// The new name therefore takes effect at once and is restored on the next start.
	/// </summary>
	public string currentProfile
	{
		get
		{
			return _currentProfile;
		}
		set
		{
			_currentProfile = value;
			RawSetConfig("latest_profile", value);
			Load();
		}
	}

	/// <summary>
	/// Current profile's data, keyed as profile + "_" + key.
	/// </summary>
	public Hashtable hash = new Hashtable();
	public Hashtable hashConfig = new Hashtable();

	void Awake()
	{
		if(instance != null){
			DestroyImmediate(this.gameObject);
		}
		else{
			instance = this;
		}
			
		// The config must be loaded before "latest_profile" can be read. Assigning through the
		// property also reloads the profile data.
		LoadConfig();
		string latestProfile = RawGetConfig("latest_profile", string.Empty) as string;
		if (!string.IsNullOrEmpty(latestProfile))
		{
			currentProfile = latestProfile;
		}
		Load();
	}

	public object RawGetConfig(string key, object def)
	{
		if (hashConfig.ContainsKey(key))
			return hashConfig[key];
		return def;
	}

	/// <summary>
	/// Removing and then adding overwrites any existing value. The config file is rewritten on
	/// every call.
	/// </summary>
	public void RawSetConfig(string key, object val)
	{
		if (hashConfig.ContainsKey(key))
			hashConfig.Remove(key);

		hashConfig.Add(key, val);
		SaveConfig();
	}

	public object RawGet(string key, object def)
	{
		if (hash.ContainsKey(key))
			return hash[key];
		return def;
	}

	/// <summary>
	/// Same overwrite as RawSetConfig. Save writes nothing while the current profile is not in the
	/// list.
	/// </summary>
	public void RawSet(string key, object val)
	{
		if (hash.ContainsKey(key))
			hash.Remove(key);

		hash.Add(key, val);
		Save();
	}

	/// <summary>
	/// AddComponent runs Awake at once, so instance is already assigned when it is returned.
	/// </summary>
	public static DataStorage GetInstance()
	{
		if (instance != null)
			return instance;

		GameObject go = new GameObject("DataStorage");
		go.AddComponent<DataStorage>();
		return instance;
	}

	private char delim = '\n';
	/// <summary>
	/// Splits on the newline, trims each name and drops blank ones. For example, "a\n \nb " gives
	/// ["a", "b"]. An absent list gives an empty result.
	/// </summary>
	public List<string> GetProfileList()
	{
		string rawList = RawGetConfig("profile_list", string.Empty) as string;
		string[] nameList = rawList.Split(new char[] { delim });
		List<string> result = new List<string>();
		foreach (string s in nameList)
			if (!string.IsNullOrEmpty(s) && !string.IsNullOrEmpty(s.Trim()))
				result.Add(s.Trim());
		return result;
	}
	/// <summary>
	/// Returns -1 when the current profile is not listed. Save and Load check for that before
	/// touching any file.
	/// </summary>
	public int GetCurrentProfileIdx()
	{
		return GetProfileList().IndexOf(currentProfile);
	}
	public bool IsProfileExists(string searchProfile)
	{
		List<string> profiles = GetProfileList();
		foreach (string s in profiles)
			if (s == searchProfile.Trim())
				return true;
		return false;
	}
	/// <summary>
	/// Rejects duplicates and blank names. Stores the trimmed name.
	/// </summary>
	public bool AddProfile(string newProfile)
	{
		if (IsProfileExists(newProfile))
			return false;
		if (string.IsNullOrEmpty(newProfile) || string.IsNullOrEmpty(newProfile.Trim()))
			return false;
		List<string> profiles = GetProfileList();
		profiles.Add(newProfile.Trim());
		SaveProfileList(profiles);
		return true;
	}
	public bool RemoveProfile(string profile)
	{
		if (!IsProfileExists(profile))
			return false;
		if (string.IsNullOrEmpty(profile) || string.IsNullOrEmpty(profile.Trim()))
			return false;
		// Deletes and renumbers the files while the profile is still in the list, so the old
		// indexes are used.
		RemoveProfileFile(profile);
		List<string> profiles = GetProfileList();
		profiles.Remove(profile);
		SaveProfileList(profiles);
		return true;
	}
	/// <summary>
	/// Joins the names with the newline and no trailing delimiter, which is the format
	/// GetProfileList splits.
	/// </summary>
	public void SaveProfileList(List<string> profiles)
	{
		string raw = string.Empty;
		for(int i = 0 ; i < profiles.Count ; i++)
		{
			raw += profiles[i];
			if (i != profiles.Count - 1)
				raw += delim;
		}
		RawSetConfig("profile_list", raw);
	}
	/// <summary>
	/// Does not check that the profile exists. An unlisted name leaves the index at -1, so Save and
	/// Load do nothing.
	/// </summary>
	public bool ChooseProfile(string profile)
	{
		currentProfile = profile.Trim();
		return true;
	}

	public string GetString(string key, string def)
	{
		return RawGet(currentProfile + "_" + key, def) as string;
	}
	public int GetInt(string key, int def)
	{
		// Unboxes the stored object. A value stored with another type, such as a float, fails the
		// cast.
		return (int)RawGet(currentProfile + "_" + key, def);
	}
	public float GetFloat(string key, float def)
	{
		return (float)RawGet(currentProfile + "_" + key, def);
	}
	/// <summary>
	/// Bools are stored as ints 1/0 through SetBool. -1 serves as the "absent" marker, which
	/// returns def.
	/// </summary>
	public bool GetBool(string key, bool def)
	{
		int res = GetInt(key, -1);
		if (res == -1)
			return def;
		else
			return res > 0;
	}

	public void SetString(string key, string value)
	{
		RawSet(currentProfile + "_" + key, value);
		UpdateListeners();
	}
	public void SetInt(string key, int value)
	{
		RawSet(currentProfile + "_" + key, value);
		UpdateListeners();
	}
	public void SetFloat(string key, float value)
	{
		RawSet(currentProfile + "_" + key, value);
		UpdateListeners();
	}

	public void SetBool(string key, bool value)
	{
		int boolVal = 0;
		if (value)
			boolVal = 1;
		SetInt(key, boolVal);
		UpdateListeners();
	}

	public static List<GameObject> listeners = new List<GameObject>();
	/// <summary>
	/// Messages every live listener, then removes all entries that compare equal to null.
	/// </summary>
	public void UpdateListeners()
	{
		foreach (GameObject listener in listeners)
		{
			if (listener != null)
			{
				listener.SendMessage("OnDataStorageChanged", SendMessageOptions.DontRequireReceiver);
			}
		}

		while (listeners.IndexOf(null) > -1)
		{
			listeners.Remove(null);
		}
	}

	public void Save()
	{
		if (GetCurrentProfileIdx() > -1)
		{
			string path = Path.Combine(GetStorageFolder(), GetCurrentProfileIdx() + ".dat");
			BinarySerializer.Serialize(hash, path);
		}
	}

	public void SaveConfig()
	{
		string path = Path.Combine(GetStorageFolder(), "config.dat");
		BinarySerializer.Serialize(hashConfig, path);
	}

	/// <summary>
	/// On a failed deserialize, the profile is reset to empty, a corruption flag is raised and the
	/// empty table overwrites the file. A null result also becomes an empty table.
	/// </summary>
	public void Load()
	{
		if (GetCurrentProfileIdx() > -1)
		{
			string path = Path.Combine(GetStorageFolder(), GetCurrentProfileIdx() + ".dat");
			try
			{
				hash = BinarySerializer.Deserialize(path) as Hashtable;
			}
			catch (Exception)
			{
				Debug.Log("Catch deserialize fault!");
				UINotifier.ShowProfileCorrupted = true;
				hash = new Hashtable();
                Save();
			}
			if (hash == null)
				hash = new Hashtable();
		}
	}

	/// <summary>
	/// On failure, the table already in memory (empty on first Awake) is written over the bad file.
	/// </summary>
	public void LoadConfig()
	{
		string path = Path.Combine(GetStorageFolder(), "config.dat");
		try
		{
			hashConfig = BinarySerializer.Deserialize(path) as Hashtable;
		}
		catch (Exception)
		{
			Debug.Log("Catch deserialize fault!");
            UINotifier.ShowConfigCorrupted = true;
            SaveConfig();
		}
		if (hashConfig == null)
			hashConfig = new Hashtable();
	}

	public static void RemoveStorageFolder()
	{
		string path = GetStorageFolder();
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
	}

	/// <summary>
	/// Renumbers files to match list positions after the removal. For example, removing index 0
	/// from [first, second] deletes 0.dat and renames 1.dat to 0.dat.
	/// </summary>
	public static void RemoveProfileFile(string profile)
	{
		int idx = GetInstance().GetProfileList().IndexOf(profile);
		if (idx > -1)
		{
			string path = Path.Combine(GetStorageFolder(), idx + ".dat");
			File.Delete(path);
			// The later profiles' files move down with their places in the list.
			for (int i = idx + 1; i < GetInstance().GetProfileList().Count; i++)
			{
				string next = Path.Combine(GetStorageFolder(), i + ".dat");
				if (File.Exists(next))
					File.Move(next, Path.Combine(GetStorageFolder(), (i - 1) + ".dat"));
			}
		}
	}

	/// <summary>
	/// Uses HOME on Unix and macOS, otherwise the application-data folder. Creates three nested
	/// subfolders under it if they are missing.
	/// </summary>
	private static string GetStorageFolder()
	{
        string path = Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX ?
            Environment.GetEnvironmentVariable("HOME") : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        path = Path.Combine(path, "DalvetraEntertainment");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
		path = Path.Combine(path, "ZentevelStudio");
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		path = Path.Combine(path, "VikingBrothers");
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}
}
