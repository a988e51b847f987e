// Stand-in for Unity's LayerMask (engine API), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		// Built-in layers as in a new project; other names (the project's own layers) get the next free user layer (8..31).
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}
}
