// Stand-in for Unity's coroutine yield instructions (engine API), written for this project's scripts.
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction { }

	// Resumes the coroutine once this many seconds of scaled time have passed.
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Resumes the coroutine at the end of the current frame.
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine; yielding one waits until it has finished.
	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal object waitFor;
		internal float resumeTime;
		internal int lastFrame;
	}

	// A background operation; finishes over a few frames, then runs its completion.
	public class AsyncOperation : YieldInstruction {
		internal int framesLeft;
		internal int totalFrames;
		internal Action complete;
		float progressValue;
		bool done;

		internal AsyncOperation(int frames, Action complete) {
			totalFrames = framesLeft = frames;
			this.complete = complete;
			if (frames <= 0) Finish();
		}
		public bool isDone { get { return done; } }
		public float progress { get { return progressValue; } }

		// One frame of work: progress rises to 0.9, the last step completes.
		internal void Tick() {
			if (done) return;
			if (--framesLeft > 0) progressValue = 0.9f * (totalFrames - framesLeft) / totalFrames;
			else Finish();
		}
		void Finish() {
			if (complete != null) complete();
			progressValue = 1f;
			done = true;
		}
	}
}
