/*
 * Plays ambient sounds. After a random wait, it plays the clip of a randomly chosen
 * BackgroundAudio object in the scene, waits for the clip to end, then repeats. Volume follows
 * sound_volume from DataStorage, or zero when sound is disabled.
 */
using UnityEngine;
using System.Collections;

public class BackgroundPlayer : MonoBehaviour
{
	public float soundVolume = 1f;
	
	private void Awake()
	{
		soundVolume = DataStorage.GetInstance().GetFloat("sound_volume", 1f);
		if (!DataStorage.GetInstance().GetBool("sound_enabled", true))
		{
			soundVolume = 0f;
		}
		DataStorage.listeners.Add(gameObject);
	}

	private void OnDataStorageChanged()
	{
		soundVolume = DataStorage.GetInstance().GetFloat("sound_volume", 1f);
		if (!DataStorage.GetInstance().GetBool("sound_enabled", true))
		{
			soundVolume = 0f;
		}
		GetComponent<AudioSource>().volume = soundVolume;
	}
	
	void OnEnable()
	{
		OnDataStorageChanged();
	}
	
	void Start()
    {
		StartCoroutine(PlayBackgroundObjects());
	}

	IEnumerator PlayBackgroundObjects()
    {
		while (true)
        {
			// Integer Range excludes its maximum, so the wait is 10 to 14 whole seconds, counted
			// from the end of the previous clip.
			yield return new WaitForSeconds(UnityEngine.Random.Range(10, 15));
			BackgroundAudio[] clips = FindObjectsOfType(typeof(BackgroundAudio)) as BackgroundAudio[];
			if (clips.Length > 0)
			{
				AudioClip clip = clips[UnityEngine.Random.Range(0, clips.Length)].clip;
				GetComponent<AudioSource>().clip = clip;
				GetComponent<AudioSource>().Play();
				GetComponent<AudioSource>().volume = soundVolume;
				while (GetComponent<AudioSource>().isPlaying)
                {
					yield return null;
				}
			}
		}
	}
}
