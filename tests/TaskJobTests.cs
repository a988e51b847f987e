/*
 * Checks what happens after a resource pile is clicked: either a task is queued, a worker walks
 * the waypoint graph to the pile and works it, and the output reaches the stock, or the click is
 * refused with a popup and the failure sound. WoodLevel builds a complete level with one worker.
 * Home builds only the home on its waypoint and registers the impossible_task clip; Pile and
 * Worker then add the rest, and each test calls LevelKit.OpenPaths once its waypoints are placed.
 * Popup, Failed and Queued read the outcome: the hint texts, the failure sound, and whether a task
 * waits or runs on a target.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TaskJobTests {
	// Home and a wood pile joined by two waypoints, and one worker beside the home.
	static Resource WoodLevel(out AIBehaviour worker) {
		PathManager paths = Scene.New();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		// The first array is what the job takes, one worker, and the second is what it yields,
		// three wood; the first test's stock of 3 bears this out.
		Resource pile = LevelKit.Pile("Wood", new Vector3(300, 150, 0), 2f,
			new object[] { ResourceManager.Types.WORKER, 1 }, new object[] { ResourceManager.Types.WOOD, 3 });
		WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		LevelKit.WayPoint(paths, "wp_wood", new Vector3(300, 100, 0), new WayPoint[] { a }, pile.gameObject);
		LevelKit.OpenPaths(paths);
		worker = LevelKit.Unit("Worker", new Vector3(-250, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(1);
		return pile;
	}

	// The home on its waypoint; Pile adds piles linked to a waypoint (null: a waypoint of its own).
	static WayPoint Home(out PathManager paths) {
		paths = Scene.New();
		// Registered so the failure sound can play; Failed looks for a playing source with this
		// clip name.
		EngineHost.RegisterAsset("Sounds/impossible_task", new AudioClip("impossible_task", 5));
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		return LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
	}

	/// <summary>
	/// Adds a pile that costs the given workers and wood and yields three wood, with its waypoint
	/// 50 units below it; a null link leaves that waypoint unconnected, which the tests use for
	/// unreachable piles.
	/// </summary>
	static Resource Pile(PathManager paths, WayPoint link, string name, float x, float y, int workers, int wood) {
		Resource pile = LevelKit.Pile(name, new Vector3(x, y, 0), 2f,
			new object[] { ResourceManager.Types.WORKER, workers, ResourceManager.Types.WOOD, wood }, new object[] { ResourceManager.Types.WOOD, 3 });
		LevelKit.WayPoint(paths, "wp_" + name, new Vector3(x, y - 50, 0), link == null ? null : new WayPoint[] { link }, pile.gameObject);
		return pile;
	}

	static AIBehaviour Worker(float x, float y) {
		return LevelKit.Unit("Worker", new Vector3(x, y, 0), ResourceManager.Types.WORKER);
	}

	static GameObject PopupOf(Component target) {
		// Reads Hint's private popup field by reflection; the target must carry a Hint, because
		// GetValue on a null instance for an instance field throws.
		return (GameObject)typeof(Hint).GetField("popup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target.GetComponent<Hint>());
	}

	// The texts of the popup a target's Hint shows.
	static string Popup(Component target) {
		GameObject popup = PopupOf(target);
		string s = "";
		// Each text is followed by "|", so "message.error.noresources||-2|" is three texts with an
		// empty middle one; with no popup the result is "".
		if (popup != null) foreach (tk2dTextMesh t in popup.GetComponentsInChildren<tk2dTextMesh>()) s += t.text + "|";
		return s;
	}

	static bool Failed() {
		foreach (AudioSource s in SoundPlayer.GetInstance().GetComponentsInChildren<AudioSource>()) if (s.isPlaying && s.clip.name == "impossible_task") return true;
		return false;
	}

	static bool Queued(Component target) {
		return TaskManager.GetInstance().HaveTaskOnTarget(target.gameObject) || TaskManager.GetInstance().HaveRunningTaskOnTarget(target.gameObject);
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

	[Fact]
	public void RefusedClicksShowWhyAndQueueNothing() {
		PathManager paths;
		WayPoint home = Home(out paths);
		Resource fire = Pile(paths, home, "Fire", 300, 150, 1, 0);
		Resource island = Pile(paths, null, "Island", 400, -300, 0, 0);
		GameObject rock = LevelKit.Building("Rock", new Vector3(0, 250, 0));
		WayPoint pass = LevelKit.WayPoint(paths, "wp_rock", new Vector3(0, 300, 0), new WayPoint[] { home }, rock);
		Resource walled = Pile(paths, pass, "Walled", 300, 350, 0, 0);
		Resource costly = Pile(paths, home, "Costly", -100, 100, 0, 5);
		Resource other = Pile(paths, home, "Other", -400, 200, 0, 0);
		LevelKit.OpenPaths(paths);
		Worker(-250, -150);
		LevelKit.Seconds(1);
		ResourceManager.GetInstance().AddResource(ResourceManager.Types.WOOD, 3);

		// With the home's Building unavailable, the fire pile is refused as a burning building;
		// the popup frame must enclose its text on both axes, and the failure sound must play.
		GameObject.Find("LivingMain").GetComponent<Building>().available = false;
		LevelKit.Click(fire.gameObject, 0);
		Assert.Contains("Building on fire!", Popup(fire));
		GameObject popup = PopupOf(fire);
		Bounds frame = popup.renderer.bounds, text = popup.GetComponentInChildren<tk2dTextMesh>().renderer.bounds;
		Assert.True(frame.min.x <= text.min.x && text.max.x <= frame.max.x && frame.min.y <= text.min.y && text.max.y <= frame.max.y);
		Assert.True(Failed());
		GameObject.Find("LivingMain").GetComponent<Building>().available = true;

		// The island pile's waypoint has no links, so the click is refused for lack of a path and
		// no tutorial arrow appears.
		LevelKit.Click(island.gameObject, 0);
		Assert.Equal("message.error.nopath|", Popup(island));
		Assert.Null(GameObject.Find("TutorialArrow_2(Clone)"));

		// The walled pile is linked only through the rock's waypoint; this refusal also adds an
		// iTween to the rock and shows the tutorial arrow, and half a second later a path marker
		// appears.
		LevelKit.Click(walled.gameObject, 0);
		Assert.Equal("message.error.nopath|", Popup(walled));
		Assert.NotNull(rock.GetComponent<iTween>());
		Assert.NotNull(GameObject.Find("TutorialArrow_2(Clone)"));
		LevelKit.Seconds(0.5f);
		Assert.NotNull(GameObject.Find("pathMarker(Clone)"));

		// Costly needs 5 wood against 3 in stock, so the popup's third text is 3 - 5 = -2; the
		// other pile, which needs nothing, gets an iTween while costly does not, and no wood is
		// spent.
		LevelKit.Click(costly.gameObject, 0);
		Assert.Equal("message.error.noresources||-2|", Popup(costly));
		Assert.NotNull(other.GetComponent<iTween>());
		Assert.Null(costly.GetComponent<iTween>());
		Assert.Equal(3, Scene.Count(ResourceManager.Types.WOOD));

		foreach (Resource r in new Resource[] { fire, island, walled, costly }) {
			Assert.False(Queued(r));
			Assert.Null(r.GetComponentInChildren<TaskMarker>());
			Assert.False(r.GetComponent<MasterObject>().locked);
		}
		// a home without a Building is no burning building
		Object.DestroyImmediate(GameObject.Find("LivingMain").GetComponent<Building>());
		LevelKit.Click(fire.gameObject, 0);
		Assert.True(Queued(fire));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RightClickCancelsRefundsMaterialsAndSendsTheWorkerHomeFree() {
		PathManager paths;
		WayPoint home = Home(out paths);
		Resource pile = Pile(paths, home, "Wood", 300, 150, 1, 2);
		LevelKit.OpenPaths(paths);
		AIBehaviour worker = Worker(-250, -150);
		LevelKit.Seconds(1);
		ResourceManager.GetInstance().AddResource(ResourceManager.Types.WOOD, 3);

		// The click takes the two wood at once, 3 - 2 = 1, while the worker count stays 1.
		LevelKit.Click(pile.gameObject, 0);
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));
		LevelKit.Seconds(0.6f);
		Assert.True(TaskManager.GetInstance().HaveRunningTaskOnTarget(pile.gameObject));

		// A right click on the running task drops the task, its marker and its lock, and returns
		// the two wood, 1 + 2 = 3.
		LevelKit.Click(pile.gameObject, 1);
		Assert.False(Queued(pile));
		Assert.Null(pile.GetComponentInChildren<TaskMarker>());
		Assert.False(pile.GetComponent<MasterObject>().locked);
		Assert.Equal(3, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));
		// Six seconds later the stock is still 3, so the cancelled job paid nothing out, and the
		// worker is free within 60 units of the home.
		LevelKit.Seconds(6);
		Assert.Equal(3, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Equal(AIBehaviour.States.STATE_FREE, worker.State);
		Assert.True(Vector3.Distance(worker.transform.position, new Vector3(-300, -200, 0)) < 60);
		Assert.Empty(EngineHost.Errors);
	}

	// One worker lives in a far hut: the near one waits at the pile, where the task can no longer be cancelled.
	[Fact]
	public void TaskForTwoWorkersWaitsForBoth() {
		PathManager paths;
		WayPoint home = Home(out paths);
		Resource pile = Pile(paths, home, "Wood", 300, 150, 2, 0);
		GameObject hut = LevelKit.Building("Hut", new Vector3(-450, 300, 0));
		LevelKit.WayPoint(paths, "wp_hut", new Vector3(-450, 250, 0), new WayPoint[] { home }, hut);
		LevelKit.OpenPaths(paths);
		AIBehaviour near = Worker(-250, -150), far = Worker(-400, 250);
		far.livingBuilding = hut;
		LevelKit.Seconds(2);

		LevelKit.Click(pile.gameObject, 0);
		MasterObject mo = pile.GetComponent<MasterObject>();
		// Steps up to 600 frames until the first worker arrives, then runs half a second more:
		// there is still one unit and no RoundBar, so work has not begun.
		for (int i = 0; i < 600 && mo.GetUnitCount() == 0; i++) EngineHost.Step();
		LevelKit.Seconds(0.5f);
		Assert.Equal(1, mo.GetUnitCount());
		Assert.Null(Object.FindObjectOfType(typeof(RoundBar)));
		// At this point a right click is refused with nocancel, and the task marker stays.
		LevelKit.Click(pile.gameObject, 1);
		Assert.Equal("message.error.nocancel|", Popup(pile));
		Assert.NotNull(pile.GetComponentInChildren<TaskMarker>());

		// Once both workers have arrived, the job runs to its three wood and both workers are
		// freed.
		LevelKit.Seconds(8);
		Assert.Equal(3, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Equal(AIBehaviour.States.STATE_FREE, near.State);
		Assert.Equal(AIBehaviour.States.STATE_FREE, far.State);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ClickOnTheWorkUnderWaySpeedsItUp() {
		AIBehaviour worker;
		Resource pile = WoodLevel(out worker);
		pile.GetComponent<MasterObject>().workTime = 10;
		LevelKit.Click(pile.gameObject, 0);
		RoundBar bar = null;
		for (int i = 0; i < 600 && bar == null; i++) {
			EngineHost.Step();
			bar = Object.FindObjectOfType(typeof(RoundBar)) as RoundBar;
		}
		LevelKit.Seconds(0.5f);
		float before = bar.Value;
		LevelKit.Click(pile.gameObject, 0);
		// A click on the running work moves the bar forward by between 0.1 and 0.12.
		Assert.InRange(bar.Value - before, 0.1f, 0.12f);
		Assert.Empty(EngineHost.Errors);
	}

	// No workers: the tasks stay queued until two come.
	[Fact]
	public void MultiTaskTakesASecondTaskALockedTargetNoneAndAQueuedTaskCancels() {
		PathManager paths;
		WayPoint home = Home(out paths);
		Resource multi = Pile(paths, home, "Multi", 300, 150, 0, 0);
		Resource plain = Pile(paths, home, "Plain", -100, 100, 0, 1);
		Resource locked = Pile(paths, home, "Locked", 300, -250, 0, 0);
		// Only multi gets MultiTask, autoLock is off for multi and plain, and the third pile
		// starts locked.
		multi.gameObject.AddComponent<MultiTask>();
		multi.GetComponent<MasterObject>().autoLock = plain.GetComponent<MasterObject>().autoLock = false;
		locked.GetComponent<MasterObject>().locked = true;
		LevelKit.OpenPaths(paths);
		LevelKit.Seconds(1);
		ResourceManager.GetInstance().AddResource(ResourceManager.Types.WOOD, 2);

		// With no workers every task stays queued: two clicks give multi two tasks and two
		// markers, two clicks on plain add only one task and take its 1 wood (2 - 1 = 1), and the
		// locked pile takes none.
		LevelKit.Click(multi.gameObject, 0);
		LevelKit.Click(multi.gameObject, 0);
		Assert.Equal(2, TaskManager.GetInstance().GetTaskCount());
		Assert.Equal(2, multi.GetComponentsInChildren<TaskMarker>().Length);
		LevelKit.Click(plain.gameObject, 0);
		LevelKit.Click(plain.gameObject, 0);
		LevelKit.Click(locked.gameObject, 0);
		Assert.Equal(3, TaskManager.GetInstance().GetTaskCount());
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Null(locked.GetComponentInChildren<TaskMarker>());

		// Cancelling plain's queued task removes the task and its marker and refunds the wood, 1 +
		// 1 = 2.
		LevelKit.Click(plain.gameObject, 1);
		Assert.Equal(2, TaskManager.GetInstance().GetTaskCount());
		Assert.False(Queued(plain));
		Assert.Null(plain.GetComponentInChildren<TaskMarker>());
		Assert.Equal(2, Scene.Count(ResourceManager.Types.WOOD));

		// Two workers: the second arrives while the first works, and each job leads and pays itself.
		Worker(-250, -150);
		Worker(-250, -150);
		// Within 15 seconds both multi jobs finish, giving 2 + 3 + 3 = 8 wood, and no units are
		// left in multi's pool.
		LevelKit.Seconds(15);
		Assert.Equal(8, Scene.Count(ResourceManager.Types.WOOD));
		Assert.Empty(multi.GetComponent<MasterObject>().GetUnitPool());
		Assert.Empty(EngineHost.Errors);
	}

	// AutoPlay clicks a reachable target that uses something first, then a free one, never an unreachable one.
	[Fact]
	public void AutoPlayClicksUsingTargetsFirst() {
		PathManager paths;
		WayPoint home = Home(out paths);
		Resource far = Pile(paths, null, "Far", 400, -300, 1, 0);
		Resource used = Pile(paths, home, "Used", 300, 150, 1, 0);
		Resource free = Pile(paths, home, "Free", -100, 100, 0, 0);
		LevelKit.OpenPaths(paths);
		Worker(-250, -150);
		LevelKit.Seconds(1);
		new GameObject("AutoPlay").AddComponent<AutoPlay>();

		LevelKit.Seconds(0.5f);
		// Half a second in, the pile that uses a worker is queued and locked but the free one is
		// not; a second later the free one is queued too.
		Assert.True(Queued(used) && used.GetComponent<MasterObject>().locked);
		Assert.False(Queued(free));
		LevelKit.Seconds(1);
		Assert.True(Queued(free));
		LevelKit.Seconds(2);
		// Over the whole run the unreachable pile is not clicked: it stays unqueued and unlocked
		// and shows no popup.
		Assert.False(Queued(far) || far.GetComponent<MasterObject>().locked);
		Assert.Equal("", Popup(far));
		Assert.Empty(EngineHost.Errors);
	}
}
