// Host-facing control of the engine stand-in (not Unity API): tests and the runner build scenes, feed input and step frames.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineHost {
		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }
		// Every Debug.LogError message and every exception thrown by a script message or coroutine, since the last Reset.
		public static readonly List<string> Errors = new List<string>();

		// Destroys every object, clears registries, time, input and errors; a 1024x768 window on a display of that size.
		public static void Reset() {
			Engine.Reset();
			Errors.Clear();
			QuitRequested = false;
			Screen.SetSize(1024, 768);
			Screen.SetDisplay(1024, 768);
			Screen.fullScreen = false;
		}

		public static void SetScreen(int width, int height) { Screen.SetSize(width, height); }
		public static void SetDisplay(int width, int height) { Screen.SetDisplay(width, height); }

		// The player's window gains or loses focus: every active object gets OnApplicationFocus.
		public static void SetFocus(bool focused) {
			foreach (GameObject g in Engine.objects.ToArray()) Engine.Send(g, "OnApplicationFocus", focused);
		}

		// The prefab becomes a template: kept out of the scene, never live; Resources.Load(path) returns it and Instantiate copies it live.
		public static void RegisterPrefab(string path, GameObject prefab) {
			MakeTemplate(prefab);
			Resources.registered[path] = prefab;
		}
		public static void RegisterAsset(string path, Object asset) { Resources.registered[path] = asset; }

		// Application.LoadLevelAsync(name) runs build after clearing the scene; the index in registration order is the level number.
		public static void RegisterScene(string name, Action build) {
			Engine.scenes[name] = build;
			if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
		}
		// Loads a scene at once (as the finished LoadLevelAsync does).
		public static void LoadScene(string name) { Engine.LoadLevel(name); }

		public static void SetMouse(Vector3 screenPosition) { Input.mouse = screenPosition; }
		public static void SetMouseButton(int button, bool down) { Input.SetButton(button, down); }
		public static void PressKey(KeyCode key) { Input.nextKeysDown.Add(key); }

		public static void Step(int frames = 1, float frameSeconds = 1f / 60f) {
			for (int i = 0; i < frames; i++) Engine.Step(frameSeconds);
		}

		// A new, empty prefab template (not in the scene) to build a prefab in code; children parented under it are template parts too.
		public static GameObject Prefab(string name) {
			GameObject go = new GameObject(name);
			go.isPrefabTemplate = true;
			return go;
		}

		static void MakeTemplate(GameObject prefab) {
			if (prefab.transform.parent != null) prefab.transform.parent = null;
			prefab.isPrefabTemplate = true;
			List<GameObject> tree = new List<GameObject>();
			Engine.Collect(prefab, tree);
			foreach (GameObject g in tree) Engine.Sync(g);
		}
	}
}
