// What every test shares: one engine at a time, profiles saved under a temporary HOME, and the
// example level's scene kit (examples/Level/LevelKit.cs) for the prefabs and scene objects.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene {
	public static readonly string Home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	static Scene() {
		Directory.CreateDirectory(Home);
		Environment.SetEnvironmentVariable("HOME", Home);
	}

	// A new engine with the kit's prefabs, the level managers and their PathManager.
	public static PathManager New() {
		LevelKit.Start();
		return LevelKit.Managers();
	}

	public static int Count(ResourceManager.Types type) {
		return ResourceManager.GetInstance().GetCount(type);
	}
}
