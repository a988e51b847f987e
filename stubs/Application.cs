// Stand-in for Unity's Application (engine API), written for this project's scripts.
using System;

namespace UnityEngine {
	public sealed class Application {
		internal static string levelName = "";

		public static string loadedLevelName { get { return levelName; } }
		public static bool isPlaying { get { return true; } }
		// The folder the game runs from.
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static void Quit() { EngineHost.QuitRequested = true; }

		// Completes over a few frames with rising progress, then swaps the scene.
		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation(4, delegate { Engine.LoadLevel(name); });
			Engine.operations.Add(op);
			return op;
		}
	}
}
