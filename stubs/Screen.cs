// Stand-in for Unity's Screen, Resolution and SystemInfo (engine API), written for this project's scripts.
namespace UnityEngine {
	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public override string ToString() { return width + " x " + height; }
	}

	public static class Screen {
		static int w = 1024, h = 768, displayW = 1024, displayH = 768;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static float dpi { get { return 96f; } }
		// The display's resolution while in a window; the mode's (the window's size) in full screen.
		public static Resolution currentResolution { get { return fullScreen ? new Resolution { width = w, height = h } : new Resolution { width = displayW, height = displayH }; } }
		// The display modes offered by the stand-in display.
		public static Resolution[] resolutions {
			get {
				int[] m = { 800, 600, 1024, 768, 1280, 720, 1280, 800, 1280, 1024, 1366, 768, 1600, 900, 1920, 1080 };
				Resolution[] r = new Resolution[m.Length / 2];
				for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = m[2 * i], height = m[2 * i + 1] };
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen) { SetSize(width, height); fullScreen = fullscreen; }
		// Host side (EngineHost): window size in pixels.
		internal static void SetSize(int width, int height) { w = width; h = height; }
		// Host side (EngineHost): the display's (desktop's) size in pixels.
		internal static void SetDisplay(int width, int height) { displayW = width; displayH = height; }
	}

	public static class SystemInfo {
		public static bool supportsImageEffects { get { return true; } }
	}
}
