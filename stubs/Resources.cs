// Stand-in for Unity's Resources (engine API), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// Serves what EngineHost registered: prefab templates (never live themselves) and assets.
	public sealed class Resources {
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) {
			Object found;
			return registered.TryGetValue(path, out found) && found ? found : null;
		}

		// Everything of the type, inactive objects and prefab templates included.
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true); }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(0, null); }
	}
}
