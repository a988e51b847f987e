// Stand-in for Unity's Random (engine API), written for this project's scripts.
namespace UnityEngine {
	// Backed by System.Random; setting seed restarts the sequence.
	public static class Random {
		static int s = System.Environment.TickCount;
		static System.Random rng = new System.Random(s);

		public static int seed { get { return s; } set { s = value; rng = new System.Random(value); } }
		// In [0, 1], both ends included.
		public static float value { get { return (float)(rng.Next(0x1000000 + 1) / (double)0x1000000); } }
		// Float range: max included.
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// Int range: max excluded (min when equal; (max, min] when reversed, as in Unity).
		public static int Range(int min, int max) {
			if (min == max) return min;
			return min < max ? rng.Next(min, max) : max + 1 + rng.Next(0, min - max);
		}
	}
}
