using UnityEngine;
using Xunit;

public class TaskJobTests {
	// Home and a wood pile joined by two waypoints, and one worker beside the home.
	static Resource WoodLevel(out AIBehaviour worker) {
		PathManager paths = Scene.New();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		Resource pile = LevelKit.Pile("Wood", new Vector3(300, 150, 0), 2f,
			new object[] { ResourceManager.Types.WORKER, 1 }, new object[] { ResourceManager.Types.WOOD, 3 });
		WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		LevelKit.WayPoint(paths, "wp_wood", new Vector3(300, 100, 0), new WayPoint[] { a }, pile.gameObject);
		LevelKit.OpenPaths(paths);
		worker = LevelKit.Unit("Worker", new Vector3(-250, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(1);
		return pile;
	}

	[Fact]
	public void ClickedPileIsWorkedAndItsWoodReachesTheStock() {
		AIBehaviour worker;
		Resource pile = WoodLevel(out worker);
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));

		LevelKit.Click(pile.gameObject, 0);
		Assert.True(TaskManager.GetInstance().HaveTaskOnTarget(pile.gameObject) || TaskManager.GetInstance().HaveRunningTaskOnTarget(pile.gameObject));
		Assert.NotNull(pile.GetComponentInChildren<TaskMarker>());

		LevelKit.Seconds(12);
		Assert.Equal(3, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Equal(AIBehaviour.States.STATE_FREE, worker.State);
		Assert.Empty(EngineHost.Errors);
	}
}
