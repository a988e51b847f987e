// Stand-in for 2D Toolkit's sprite animation (tk2dAnimatedSprite, tk2dSpriteAnimation, clips and frames), written for this project's scripts.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame {
	public tk2dSpriteCollectionData spriteCollection; // null: the sprite's own collection
	public int spriteId;
	public bool triggerEvent;
	public string eventInfo = "";
	public int eventInt;
	public float eventFloat;
}

public class tk2dSpriteAnimationClip {
	public enum WrapMode { Loop, LoopSection, Once, PingPong, Single }
	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public int loopStart; // LoopSection: frames from here repeat after the first pass
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name) {
		if (clips != null)
			for (int i = 0; i < clips.Length; i++)
				if (clips[i] != null && clips[i].name == name) return i;
		return -1;
	}
}

public class tk2dAnimatedSprite : tk2dSprite {
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId; // the clip Play() plays, and the one playing or last played
	public bool playAutomatically;
	// Called when a Once clip ends, and on frames with triggerEvent. Not copied with the object.
	[NonSerialized] public AnimationCompleteDelegate animationCompleteDelegate;
	[NonSerialized] public AnimationEventDelegate animationEventDelegate;
	bool playing;
	float clipTime; // in frames since the clip started
	int frameCount; // frames shown since the clip started

	public bool isPlaying { get { return playing; } }
	public bool IsPlaying(string name) { return playing && CurrentClip != null && CurrentClip.name == name; }
	public int DefaultClipId { get { return clipId; } set { clipId = value; } }
	public tk2dSpriteAnimationClip CurrentClip {
		get { return anim != null && anim.clips != null && clipId >= 0 && clipId < anim.clips.Length ? anim.clips[clipId] : null; }
	}
	public int GetClipIdByName(string name) { return anim != null ? anim.GetClipIdByName(name) : -1; }

	// Plays the clip from its first frame; a clip that is already playing goes on. An unknown clip
	// (or one without frames) stops the sprite on its current frame.
	public void Play() { Begin(clipId); }
	public void Play(string name) { Begin(GetClipIdByName(name)); }
	public void Stop() { playing = false; }

	// Shows a frame of a clip without playing it; an unknown clip changes nothing.
	public void GotoAndStop(string clipName, int frame) {
		int id = GetClipIdByName(clipName);
		tk2dSpriteAnimationClip c = id >= 0 ? anim.clips[id] : null;
		if (c == null || c.frames == null || c.frames.Length == 0) return;
		clipId = id;
		playing = false;
		frameCount = Math.Max(0, Math.Min(frame, c.frames.Length - 1));
		clipTime = frameCount;
		ShowFrame(c, frameCount, false);
	}

	// Jumps to a random point of the current clip, so that copies do not play in step.
	public void RandPass() {
		tk2dSpriteAnimationClip c = CurrentClip;
		if (c == null || c.frames == null || c.frames.Length == 0) return;
		clipTime = UnityEngine.Random.Range(0f, (float)c.frames.Length);
		frameCount = Math.Min((int)clipTime, c.frames.Length - 1);
		ShowFrame(c, frameCount, false);
	}

	protected override void Awake() {
		animationCompleteDelegate = null;
		animationEventDelegate = null;
		base.Awake();
	}

	void Start() {
		if (playAutomatically) Play();
	}

	protected override void Update() {
		base.Update();
		tk2dSpriteAnimationClip c = CurrentClip;
		if (!playing) return;
		if (c == null || c.frames == null || c.frames.Length == 0) { playing = false; return; }
		clipTime += Time.deltaTime * c.fps;
		int n = (int)clipTime;
		if (n - frameCount > 2 * c.frames.Length) frameCount = n - c.frames.Length; // far behind: skip whole passes
		while (playing && frameCount < n) Advance(c, ++frameCount);
	}

	void Begin(int id) {
		tk2dSpriteAnimationClip c = anim != null && anim.clips != null && id >= 0 && id < anim.clips.Length ? anim.clips[id] : null;
		if (c == null || c.frames == null || c.frames.Length == 0) { playing = false; return; }
		if (playing && id == clipId) return;
		clipId = id;
		playing = true;
		clipTime = 0f;
		frameCount = 0;
		Advance(c, 0);
	}

	// Shows the k-th frame since the start, as the clip's wrap mode maps it; ends Once and Single clips.
	void Advance(tk2dSpriteAnimationClip c, int k) {
		int len = c.frames.Length, idx;
		switch (c.wrapMode) {
		case tk2dSpriteAnimationClip.WrapMode.Once:
			if (k >= len) {
				playing = false;
				if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
				return;
			}
			idx = k;
			break;
		case tk2dSpriteAnimationClip.WrapMode.Single:
			idx = 0;
			playing = false;
			break;
		case tk2dSpriteAnimationClip.WrapMode.LoopSection:
			int ls = Math.Max(0, Math.Min(c.loopStart, len - 1));
			idx = k < len ? k : ls + (k - ls) % (len - ls);
			break;
		case tk2dSpriteAnimationClip.WrapMode.PingPong:
			int period = len > 1 ? 2 * len - 2 : 1, m = k % period;
			idx = m < len ? m : period - m;
			break;
		default:
			idx = k % len;
			break;
		}
		ShowFrame(c, idx, true);
	}

	void ShowFrame(tk2dSpriteAnimationClip c, int idx, bool events) {
		tk2dSpriteAnimationFrame f = c.frames[idx];
		if (f == null) return;
		SwitchCollectionAndSprite(f.spriteCollection != null ? f.spriteCollection : collection, f.spriteId);
		if (events && f.triggerEvent && animationEventDelegate != null) animationEventDelegate(this, c, f, idx);
	}
}
