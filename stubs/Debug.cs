// Stand-in for Unity's Debug (engine API), written for this project's scripts.
using System;

namespace UnityEngine {
	// Messages go to the console; errors are also kept in EngineHost.Errors.
	public sealed class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
			EngineHost.Errors.Add(Convert.ToString(message));
		}
		// Scene-view drawing: nothing to draw without an editor.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
