// Stand-in for Unity's Input and KeyCode (engine API), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None = 0, P = 112 }

	// Mouse and keys as EngineHost sets them; a Down/Up flag holds for exactly the next frame after the change.
	public sealed class Input {
		internal static Vector3 mouse;
		internal static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		internal static readonly bool[] nextDown = new bool[3], nextUp = new bool[3];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), nextKeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void SetButton(int button, bool isDown) {
			if (held[button] == isDown) return;
			held[button] = isDown;
			if (isDown) nextDown[button] = true; else nextUp[button] = true;
		}

		// Called at the start of each frame: pending changes become this frame's Down/Up flags.
		internal static void BeginFrame() {
			for (int i = 0; i < 3; i++) {
				down[i] = nextDown[i]; up[i] = nextUp[i];
				nextDown[i] = nextUp[i] = false;
			}
			keysDown.Clear();
			keysDown.UnionWith(nextKeysDown);
			nextKeysDown.Clear();
		}

		internal static void Clear() {
			mouse = new Vector3(0f, 0f, 0f);
			for (int i = 0; i < 3; i++) held[i] = down[i] = up[i] = nextDown[i] = nextUp[i] = false;
			keysDown.Clear();
			nextKeysDown.Clear();
		}
	}
}
