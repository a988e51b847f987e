// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener); keeps play state on the real-time clock, makes no sound.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		// Stand-in extension: hosts create clips with a name and a length in seconds.
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float started;

		// Audio ignores Time.timeScale, so it runs on Time.realtimeSinceStartup; a non-looping clip stops at its end.
		public bool isPlaying {
			get {
				if (playing && (clip == null || (!loop && Time.realtimeSinceStartup - started >= clip.length))) playing = false;
				return playing;
			}
		}
		public void Play() { playing = clip != null; started = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
