// Stand-in for Unity's legacy animation and particle components (Animation, AnimationClip, AnimationState, WrapMode, ParticleSystem); clocks only, no posing or drawing.
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationClip() { }
		// Stand-in extension for hosts building prefabs.
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	// A view of the Animation's play clock for its clip: time advances with the scaled Time.time times speed.
	public sealed class AnimationState
	{
		readonly Animation owner;
		internal AnimationState(Animation owner) { this.owner = owner; }
		public float time { get { return owner.ClockTime(); } set { owner.offset = value; owner.start = Time.time; } }
		public float speed { get { return owner.speed; } set { time = time; owner.speed = value; } }
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		internal float start, offset, speed = 1f;
		bool playing;

		// The state of the default clip by its name; null for other names.
		public AnimationState this[string name] { get { return clip != null && clip.name == name ? new AnimationState(this) : null; } }
		internal float ClockTime() { return playing ? offset + (Time.time - start) * speed : offset; }

		// Once and Default clips stop at their end; Loop, PingPong and ClampForever play on.
		public bool isPlaying {
			get {
				if (!playing || clip == null) return false;
				WrapMode w = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
				float t = ClockTime();
				if (speed >= 0 ? t >= clip.length : t <= 0) { offset = t; playing = false; }
				return playing;
			}
		}
		public void Play() { if (clip == null) return; playing = true; offset = 0; start = Time.time; }
		public void Stop() { playing = false; offset = 0; }
		// Like Unity, the default clip starts when the component is enabled.
		void OnEnable() { if (playAutomatically && !isPlaying) Play(); }
	}

	public sealed class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool enableEmission = true;
		// Stand-in extension: particles emitted by Emit so far.
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}
}
