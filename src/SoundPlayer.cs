/*
 * Plays sound effects by name: the AudioClip at Resources path Sounds/<name>, through an idle
 * AudioSource of its own object (one more is added when all are busy), so sounds may overlap.
 * A missing clip plays nothing. Volume is sound_volume from DataStorage, or zero when sound is
 * disabled. GetInstance creates the player on first use; it persists across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
	private static SoundPlayer instance = null;
	public float soundVolume = 1f;

	private List<AudioSource> sources = new List<AudioSource>();

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		DataStorage.listeners.Add(gameObject);
		OnDataStorageChanged();
	}

	private void OnDataStorageChanged()
	{
		soundVolume = DataStorage.GetInstance().GetFloat("sound_volume", 1f);
		if (!DataStorage.GetInstance().GetBool("sound_enabled", true))
		{
			soundVolume = 0f;
		}
		foreach (AudioSource source in sources)
		{
			source.volume = soundVolume;
		}
	}

	public static SoundPlayer GetInstance()
	{
		if (instance == null)
		{
			new GameObject("SoundPlayer").AddComponent<SoundPlayer>();
		}
		return instance;
	}

	public void PlaySound(string name)
	{
		AudioClip clip = Resources.Load("Sounds/" + name) as AudioClip;
		if (clip == null || soundVolume <= 0f)
		{
			return;
		}
		AudioSource free = null;
		foreach (AudioSource source in sources)
		{
			if (!source.isPlaying)
			{
				free = source;
				break;
			}
		}
		if (free == null)
		{
			free = gameObject.AddComponent<AudioSource>();
			sources.Add(free);
		}
		free.clip = clip;
		free.volume = soundVolume;
		free.Play();
	}

	public static void Briefing()
	{
		GetInstance().PlaySound("brifing");
	}

	public static void StartGame()
	{
		GetInstance().PlaySound("start_game");
	}

	public static void TaskAdded()
	{
		GetInstance().PlaySound("task_added");
	}

	public static void FailedTask()
	{
		GetInstance().PlaySound("impossible_task");
	}

	public static void UnloadResources()
	{
		GetInstance().PlaySound("unload_resources");
	}
}
