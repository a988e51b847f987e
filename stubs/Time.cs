// Stand-in for Unity's Time (engine API), written for this project's scripts.
namespace UnityEngine {
	// Fed by EngineHost.Step: deltaTime = frame length * timeScale, time = the scaled clock.
	public sealed class Time {
		internal static float scaledTime, frameDelta, realTime, scale = 1f;
		internal static int frame;

		public static float time { get { return scaledTime; } }
		public static float deltaTime { get { return frameDelta; } }
		// Unscaled seconds stepped so far.
		public static float realtimeSinceStartup { get { return realTime; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
	}
}
