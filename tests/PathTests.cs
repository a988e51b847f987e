using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathTests {
	// A chain of waypoints left to right; the last has `attached` on it. Paths are opened.
	static WayPoint[] Chain(PathManager paths, float y, GameObject attached, params float[] xs) {
		WayPoint[] wps = new WayPoint[xs.Length];
		for (int i = 0; i < xs.Length; i++) {
			wps[i] = LevelKit.WayPoint(paths, "wp" + i, new Vector3(xs[i], y, 0), i > 0 ? new WayPoint[] { wps[i - 1] } : null,
				i == xs.Length - 1 && attached != null ? new GameObject[] { attached } : new GameObject[0]);
		}
		return wps;
	}

	static bool Near(GameObject go, WayPoint wp) {
		return Vector2.Distance(go.transform.position, wp.GetPosition()) < 1f;
	}

	[Fact]
	public void WorkerWalksThePathHomeWaypointByWaypoint() {
		PathManager paths = Scene.New();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(300, 50, 0));
		WayPoint[] wps = Chain(paths, -100, home, -300, 0, 300);
		LevelKit.OpenPaths(paths);
		AIBehaviour worker = LevelKit.Unit("Worker", new Vector3(-300, -100, 0), ResourceManager.Types.WORKER);

		int reached = 1, frames = 0;
		while (frames < 600 && reached < wps.Length) {
			EngineHost.Step();
			frames++;
			if (Near(worker.gameObject, wps[reached])) reached++;
		}
		Assert.Equal(wps.Length, reached);
		// 600 units at 250 a second, after the two frames of Start
		Assert.InRange(frames / 60f, 2.3f, 2.6f);
		Assert.Equal(AIBehaviour.States.STATE_FREE, worker.State);
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));
		LevelKit.Seconds(1);
		Assert.Equal(home, worker.registeredBuilding);
		Assert.True(worker.transform.position.y > 0);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FindPathTakesTheCheapestPassableWay() {
		PathManager paths = Scene.New();
		GameObject rock = new GameObject("Rock");
		GameObject target = new GameObject("Target");
		// a - b - c straight on, and a - d - e - c round about
		WayPoint a = LevelKit.WayPoint(paths, "a", new Vector3(0, 0, 0), null);
		WayPoint b = LevelKit.WayPoint(paths, "b", new Vector3(100, 0, 0), new WayPoint[] { a }, rock);
		WayPoint d = LevelKit.WayPoint(paths, "d", new Vector3(0, 100, 0), new WayPoint[] { a });
		WayPoint e = LevelKit.WayPoint(paths, "e", new Vector3(100, 100, 0), new WayPoint[] { d });
		WayPoint c = LevelKit.WayPoint(paths, "c", new Vector3(200, 0, 0), new WayPoint[] { b, e }, target);
		WayPoint lone = LevelKit.WayPoint(paths, "lone", new Vector3(500, 500, 0), null);
		LevelKit.OpenPaths(paths);
		EngineHost.Step();

		// the rock costs 100 more than the two steps round it
		PathCollection path = paths.FindPath(a, target);
		Assert.Equal(new WayPoint[] { a, d, e, c }, path.wayPoints);
		Assert.False(path.HasBarrier());
		Assert.Same(c, paths.FindGameObjectWayPoint(target));

		// the way round can't be passed: the only way left runs into the rock, which FindPathEx never enters
		e.canPass = false;
		path = paths.FindPath(a, c);
		Assert.Equal(new WayPoint[] { a, b, c }, path.wayPoints);
		Assert.True(path.HasBarrier());
		Assert.Same(rock, path.GetBarrier());
		Assert.Null(paths.FindPathEx(a, c));
		e.canPass = true;
		Assert.Equal(new WayPoint[] { a, d, e, c }, paths.FindPathEx(a, c).wayPoints);
		// a rock no longer active is no barrier
		rock.active = false;
		Assert.Equal(new WayPoint[] { a, b, c }, paths.FindPath(a, c).wayPoints);

		// no way at all
		Assert.Null(paths.FindPath(a, lone));
		Assert.Null(paths.FindPathEx(a, lone));
		Assert.Null(paths.FindPath(a, (GameObject)null));
		// an enemy sent to wander there gives up without a fault
		LevelKit.Object("Enemy", Vector3.zero, null, go => {
			LevelKit.Sprite<tk2dAnimatedSprite>(go, "blank").anim = LevelKit.UnitClips;
			go.AddComponent<AIBehaviour>().Type = ResourceManager.Types.ENEMY;
			go.AddComponent<Enemy>().wayPoint = lone;
		});
		LevelKit.Seconds(0.5f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AWorkerWithoutAWayHomeStartsOnceThePathsAreUpdated() {
		PathManager paths = Scene.New();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(300, 50, 0));
		GameObject tree = new GameObject("Tree");
		WayPoint[] wps = Chain(paths, -100, home, -300, 0, 300);
		LevelKit.OpenPaths(paths);
		wps[1].AttachGameObject(tree);
		AIBehaviour worker = LevelKit.Unit("Worker", new Vector3(-300, -100, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(1);
		Assert.Equal(AIBehaviour.States.STATE_BUSY, worker.State);
		Assert.Equal(0, Scene.Count(ResourceManager.Types.WORKER));
		// hidden and shown again, the worker still hears of path updates
		worker.gameObject.active = false;
		EngineHost.Step();
		worker.gameObject.active = true;
		EngineHost.Step();

		GameObject.Destroy(tree);
		EngineHost.Step();
		paths.UpdateEvent();
		Assert.Equal(AIBehaviour.States.STATE_FREE, worker.State);
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));
		LevelKit.Seconds(3);
		Assert.Equal(home, worker.registeredBuilding);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AFastWorkerIsHiddenInATunnelAndCrossesTheRiverByBoat() {
		PathManager paths = Scene.New();
		GameObject end = new GameObject("End");
		// tunnel at 200, piers at 400 and 600, landing at 800
		WayPoint[] wps = Chain(paths, 0, end, 0, 200, 400, 600, 800);
		WayPoint island = LevelKit.WayPoint(paths, "island", new Vector3(600, 300, 0), null);
		wps[1].visible = false;
		wps[2].transport = wps[3].transport = true;
		LevelKit.OpenPaths(paths);
		AIBehaviour worker = LevelKit.Unit("Worker", new Vector3(0, 0, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(0.5f);
		CastManager.GetInstance().EnableCast(CastManager.CastType.CAST_WORKER_SPEED);
		Assert.Equal(500, worker.speed);

		worker.AddSubGoal(new Goal_FollowTo(worker.gameObject, end));
		EngineHost.Step(25, 1f / 60f);
		// at 500 a second: past the tunnel's 200, out of sight and put 90% on towards the next
		Assert.False(worker.visible);
		Assert.False(worker.renderer.enabled);
		Assert.True(worker.transform.position.x > 370);
		EngineHost.Step(3, 1f / 60f);
		Assert.True(worker.visible);
		Assert.True(Near(worker.gameObject, wps[2]));

		// on board: the unit is hidden and rides at the boat's speed
		EngineHost.Step(60, 1f / 60f);
		Transport boat = worker.attachedTransport.GetComponent<Transport>();
		Assert.False(worker.renderer.enabled);
		Assert.InRange(worker.transform.position.x, 400 + boat.speed * 0.9f, 400 + boat.speed * 1.1f);
		Assert.Equal(boat.transform.position.x, worker.transform.position.x);

		LevelKit.Seconds(4);
		Assert.True(Near(worker.gameObject, wps[4]));
		Assert.True(worker.attachedTransport == null);
		Assert.True(worker.renderer.enabled);
		Assert.Equal(500, worker.speed);

		// on board at a pier with no way on, a walk fails and the unit stays
		worker.attachedTransport = new GameObject("Boat");
		worker.attachedTransportWayPoint = island;
		worker.AddSubGoal(new Goal_FollowTo(worker.gameObject, end));
		EngineHost.Step(2);
		Assert.True(Near(worker.gameObject, wps[4]));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AStarFindsTheShortestWayRoundHolesOrNone() {
		LevelKit.Start();
		// 5 x 5, 1 apart; index = x * 5 + y
		List<PathNode> grid = PathNode.CreateGrid(Vector3.zero, Vector3.one, new int[] { 5, 5 }, 0f);
		for (int y = 0; y < 4; y++) Object.Destroy(grid[2 * 5 + y].gameObject);
		EngineHost.Step();

		List<PathNode> path = AStarHelper.Calculate(grid[0], grid[4 * 5]);
		float length = 0;
		for (int i = 1; i < path.Count; i++) {
			Assert.Contains(path[i], path[i - 1].Connections);
			length += Vector3.Distance(path[i - 1].Position, path[i].Position);
		}
		Assert.Same(grid[0], path[0]);
		Assert.Same(grid[20], path[path.Count - 1]);
		// round the wall's end at (2, 4): two diagonals and two steps there, the same back down
		Assert.Equal(4 + 4 * Mathf.Sqrt(2), length, 3);

		Object.Destroy(grid[2 * 5 + 4].gameObject);
		EngineHost.Step();
		Assert.Null(AStarHelper.Calculate(grid[0], grid[20]));

		// holes left by CreateGrid itself are never linked
		List<PathNode> holed = PathNode.CreateGrid(Vector3.zero, Vector3.one, new int[] { 6, 6 }, 0.3f);
		Assert.Contains(null, holed);
		foreach (PathNode n in holed) {
			if (n != null) Assert.DoesNotContain(null, n.Connections);
		}
	}
}
