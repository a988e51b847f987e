using System;
using UnityEngine;

public static class Program {
	public static void Main() {
		LevelKit.Start();
		PathManager paths = LevelKit.Managers();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		Resource pile = LevelKit.Pile("Wood", new Vector3(300, 150, 0), 2f,
			new object[] { ResourceManager.Types.WORKER, 1 }, new object[] { ResourceManager.Types.WOOD, 3 });
		WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		LevelKit.WayPoint(paths, "wp_wood", new Vector3(300, 100, 0), new WayPoint[] { a }, pile.gameObject);
		LevelKit.OpenPaths(paths);
		AIBehaviour worker = LevelKit.Unit("Worker", new Vector3(-250, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(1);
		Console.WriteLine("workers " + ResourceManager.GetInstance().GetCount(ResourceManager.Types.WORKER) + " state " + worker.State);
		LevelKit.Click(pile.gameObject, 0);
		Console.WriteLine("task " + TaskManager.GetInstance().HaveTaskOnTarget(pile.gameObject));
		for (int i = 0; i < 12; i++) { LevelKit.Seconds(1); Console.WriteLine(i + " wood " + ResourceManager.GetInstance().GetCount(ResourceManager.Types.WOOD) + " pos " + worker.transform.position + " " + worker.State); }
		foreach (string e in EngineHost.Errors) Console.WriteLine("ERR " + e);
	}
}
