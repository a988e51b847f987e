/*
 * Plays one looping music track and crossfades between clips chosen by name. Its volume is
 * music_volume from DataStorage, or zero when sound is disabled. The volume is applied again
 * whenever DataStorage reports a change to its listeners.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	public AudioClip[] clips;
	public static AudioManager instance = null;
	public string currentClip;
	public float musicVolume = 1f;

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject); 
			// A duplicate returns before registering, so only the kept instance listens for
			// changes.
			return;
		}
		
		musicVolume = DataStorage.GetInstance().GetFloat("music_volume", 1f);
		if (!DataStorage.GetInstance().GetBool("sound_enabled", true))
		{
			musicVolume = 0f;
		}
		
		instance = this;
		DataStorage.listeners.Add(gameObject);
	}

	void OnEnable()
	{
		OnDataStorageChanged();
	}
	
	private void OnDataStorageChanged()
	{
		musicVolume = DataStorage.GetInstance().GetFloat("music_volume", 1f);
		if (!DataStorage.GetInstance().GetBool("sound_enabled", true))
		{
			musicVolume = 0f;
		}
		audio.volume = musicVolume;
	}

	private void Start()
    {
        
	}
	
	private void Update()
    {
	    
	}

	/// <summary>
	/// Unlike the other managers, this never creates an instance and returns null if none exists.
	/// </summary>
	public static AudioManager GetInstance()
    {
		return instance;
	}

	public void StartPlay(string clipName)
	{
		// Asking for the current clip or for a name not in clips does nothing.
		if (currentClip != clipName)
		{
			foreach (AudioClip clip in clips)
			{
				if (clip.name == clipName)
				{
					StartCoroutine(_StartPlay(clip));
					currentClip = clipName;
					break;
				}
			}
		}
	}
	
	private IEnumerator _StartPlay(AudioClip clip)
	{
		float t = 0f;
		// Each fade lasts about two seconds, since t gains half the frame time on each frame.
		float timemul = 0.5f;
		if (audio.isPlaying)
		{
			float startVolume = audio.volume;
			while (t < 1f) {
				audio.volume = Mathf.Lerp(startVolume, 0f, t);
				t += Time.deltaTime * timemul;
				yield return 0;
			}
			audio.volume = 0f;
			audio.Stop();
		}
		audio.clip = clip;
		audio.loop = true;
		audio.Play();
		
		t = 0f;
		while (t < 1f) {
			audio.volume = Mathf.Lerp(0f, musicVolume, t);
			t += Time.deltaTime * timemul;
			yield return 0;
		}
	}
}
