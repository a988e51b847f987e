/*
 * Scene tests that build a small level with LevelKit helpers, run the engine for simulated seconds
 * or steps, and then check unit positions, states, counts and playing animation clips. Row, Stone,
 * Clickable and Animal are the shared builders the tests call. Row chains three waypoints back to
 * a home building and opens the paths, and Clickable puts on an object the components that let it
 * be clicked and worked on. Each test starts from Scene.New and ends by asserting that EngineHost
 * recorded no errors.
 */
using UnityEngine;
using Xunit;

public class UnitLifeTests {
	// Home, a middle waypoint and a far one in a row; a stone (when blocked) on the middle one bars the way.
	static WayPoint[] Row(PathManager paths, GameObject stone) {
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		WayPoint b = LevelKit.WayPoint(paths, "wp_mid", new Vector3(0, 0, 0), new WayPoint[] { a }, stone);
		WayPoint c = LevelKit.WayPoint(paths, "wp_far", new Vector3(300, 100, 0), new WayPoint[] { b });
		LevelKit.OpenPaths(paths);
		return new WayPoint[] { a, b, c };
	}

	/// <summary>
	/// Has no parent and no components of its own. Its presence on a waypoint is what the tests use
	/// as a block, so destroying it is how a test opens the way.
	/// </summary>
	static GameObject Stone() {
		return LevelKit.Object("Stone", Vector3.zero, null, go => { });
	}

	/// <summary>
	/// Compares in 2D only, so z is ignored, and the bound is strict. For example, a unit at (-297,
	/// -204) is exactly 5 away from (-300, -200) and counts as not near.
	/// </summary>
	static bool Near(Component unit, float x, float y) {
		return Vector2.Distance(unit.transform.position, new Vector2(x, y)) < 5;
	}

	static T Clickable<T>(string name, Vector3 pos, ResourceManager.Types type) where T : Component {
		// Parents the object under the scene object named Game, so that object must already exist
		// when this is called.
		return LevelKit.Object(name, pos, GameObject.Find("Game").transform, go => {
			LevelKit.Sprite<tk2dAnimatedSprite>(go, "blank").anim = LevelKit.UnitClips;
			go.AddComponent<BoxCollider>();
			go.AddComponent<Hint>();
			go.AddComponent<MasterObject>();
			go.AddComponent<Resource>();
			go.AddComponent<AIBehaviour>().Type = type;
			// T is added after the other components, so it can find them on the same object.
			go.AddComponent<T>();
		}).GetComponent<T>();
	}

	[Fact]
	public void WorkerGoesHomeOrWaitsForAPathAndLeavesTheStockWhenDestroyed() {
		PathManager paths = Scene.New();
		GameObject stone = Stone();
		Row(paths, stone);
		// One worker starts beside home, and Cut starts on the far waypoint behind the stone, so
		// it has no way home yet.
		AIBehaviour near = LevelKit.Unit("Near", new Vector3(-200, -150, 0), ResourceManager.Types.WORKER);
		AIBehaviour cut = LevelKit.Unit("Cut", new Vector3(300, 100, 0), ResourceManager.Types.WORKER);
		AIBehaviour warrior = LevelKit.Unit("Warrior", new Vector3(-200, -150, 0), ResourceManager.Types.WARRIOR);
		LevelKit.Seconds(2);
		// With no barrack, a warrior lives in the main house and is free there.
		Assert.Equal(AIBehaviour.States.STATE_FREE, warrior.State);
		Assert.True(Near(warrior, -260, -200));
		// The two counts differ here: the stock holds two workers while Scene.Count sees one. Once
		// Cut also gets home, Scene.Count rises to 2.
		Assert.Equal(2, ResourceManager.GetInstance().workersCount);
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));
		Assert.True(Near(near, -300, -200));
		Assert.Equal(AIBehaviour.States.STATE_FREE, near.State);
		// Cut stays busy where it stands instead of walking, because the stone still bars the
		// middle waypoint.
		Assert.Equal(AIBehaviour.States.STATE_BUSY, cut.State);
		Assert.True(Near(cut, 300, 100));

		Object.Destroy(stone);
		// Unity removes a destroyed object only at the end of the frame. So one step runs before
		// the paths are asked to update; otherwise the stone would still count as a block.
		EngineHost.Step();
		paths.UpdateEvent();
		LevelKit.Seconds(4);
		Assert.Equal(2, Scene.Count(ResourceManager.Types.WORKER));
		// Cut ends at a spot 40 units left of where the first worker sits, not on the same point.
		Assert.True(Near(cut, -340, -200));
		Assert.Equal(AIBehaviour.States.STATE_FREE, cut.State);

		// Destroying a worker at home is expected to lower the count from 2 to 1.
		Object.Destroy(near.gameObject);
		EngineHost.Step();
		Assert.Equal(1, Scene.Count(ResourceManager.Types.WORKER));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void WanderingEnemyStopsToIdleWhenATaskIsQueuedOnIt() {
		PathManager paths = Scene.New();
		WayPoint[] row = Row(paths, null);
		Enemy enemy = Clickable<Enemy>("Enemy", new Vector3(300, 100, 0), ResourceManager.Types.ENEMY);
		// Points the enemy at the home waypoint from the far end, so the move checked below starts
		// at once.
		enemy.wayPoint = row[0];
		LevelKit.Seconds(1);
		Assert.Equal(1, Scene.Count(ResourceManager.Types.ENEMY));
		Assert.False(Near(enemy, 300, 100));

		// A click queues a task on the enemy. From then on it must hold its position for the whole
		// 5 seconds and play its idle clip.
		LevelKit.Click(enemy.gameObject, 0);
		Assert.True(TaskManager.GetInstance().HaveTaskOnTarget(enemy.gameObject));
		Vector3 stop = enemy.transform.position;
		LevelKit.Seconds(5);
		Assert.Equal(stop, enemy.transform.position);
		Assert.True(enemy.GetComponent<tk2dAnimatedSprite>().IsPlaying("idle_down"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PKeyPausesTheUnitsAndPAgainResumesThem() {
		PathManager paths = Scene.New();
		Row(paths, null);
		// Called up front so that an instance exists before the key press it has to handle.
		PauseManager.GetInstance();
		AIBehaviour worker = LevelKit.Unit("Worker", new Vector3(300, 100, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(1);
		EngineHost.PressKey(KeyCode.P);
		// One step lets the pause key be read before the position is recorded.
		EngineHost.Step();
		Assert.True(PauseManager.GetInstance().paused);
		Vector3 stop = worker.transform.position;
		LevelKit.Seconds(3);
		Assert.Equal(stop, worker.transform.position);

		EngineHost.PressKey(KeyCode.P);
		LevelKit.Seconds(4);
		Assert.False(PauseManager.GetInstance().paused);
		// After resuming, the 4 seconds are enough for the worker to walk from the far waypoint to
		// home.
		Assert.True(Near(worker, -300, -200));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BrothersWanderToTheirOwnReachableWaypointsAndAllDanceAtTheEnd() {
		PathManager paths = Scene.New();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		WayPoint h = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		WayPoint big = LevelKit.WayPoint(paths, "wp_big", new Vector3(0, -150, 0), new WayPoint[] { h });
		WayPoint small = LevelKit.WayPoint(paths, "wp_small", new Vector3(-300, 100, 0), new WayPoint[] { h });
		// The stone waypoint lies between wp_big and wp_cut. So although wp_cut is flagged for the
		// big brother, the only big-brother waypoint he can reach is wp_big.
		WayPoint s = LevelKit.WayPoint(paths, "wp_stone", new Vector3(200, -150, 0), new WayPoint[] { big }, Stone());
		WayPoint cut = LevelKit.WayPoint(paths, "wp_cut", new Vector3(400, -150, 0), new WayPoint[] { s });
		LevelKit.OpenPaths(paths);
		// These flags are set after OpenPaths and before any unit exists.
		big.bigBrother = cut.bigBrother = small.smallBrother = true;
		AIBehaviour b = LevelKit.Unit("Big", new Vector3(-300, -150, 0), ResourceManager.Types.BROTHER_BIG);
		AIBehaviour sm = LevelKit.Unit("Small", new Vector3(-300, -150, 0), ResourceManager.Types.BROTHER_SMALL);
		AIBehaviour w = LevelKit.Unit("Worker", new Vector3(-300, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(4);
		Assert.True(Near(b, 0, -150));
		Assert.True(Near(sm, -300, 100));
		Assert.Equal(1, Scene.Count(ResourceManager.Types.BROTHER_BIG));
		Assert.Equal(AIBehaviour.States.STATE_FREE, sm.State);

		// Five steps after the game is complete, every unit is expected to be busy dancing and
		// input to be off.
		GoalContainer.GameComplete();
		EngineHost.Step(5);
		foreach (AIBehaviour u in new AIBehaviour[] { b, sm, w }) {
			Assert.Equal(AIBehaviour.States.STATE_BUSY, u.State);
			Assert.True(u.GetComponent<tk2dAnimatedSprite>().IsPlaying("dance"));
		}
		Assert.False(InputManager.GetInstance().enabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void NpcsTurnToTheWorkingUnitAndTheTalkerIdlesAfter() {
		PathManager paths = Scene.New();
		tk2dSpriteAnimation clips = EngineHost.Prefab("NpcClips").AddComponent<tk2dSpriteAnimation>();
		// Gives the NPCs three one-frame clips, so the test can tell from the clip name which
		// animation each NPC chose.
		clips.clips = new tk2dSpriteAnimationClip[3];
		string[] names = { "idle", "talk_left", "fight_right" };
		for (int i = 0; i < 3; i++) {
			clips.clips[i] = new tk2dSpriteAnimationClip { name = names[i], frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() } };
		}
		GameObject home = LevelKit.Building("LivingMain", new Vector3(0, -200, 0));
		TalkingNPC talker = Clickable<TalkingNPC>("Talker", new Vector3(300, 0, 0), ResourceManager.Types.ENEMY);
		EnemyStay guard = Clickable<EnemyStay>("Guard", new Vector3(-300, 0, 0), ResourceManager.Types.ENEMY);
		WayPoint h = LevelKit.WayPoint(paths, "wp_home", new Vector3(0, -150, 0), null, home);
		LevelKit.WayPoint(paths, "wp_talker", new Vector3(300, -50, 0), new WayPoint[] { h }, talker.gameObject);
		LevelKit.WayPoint(paths, "wp_guard", new Vector3(-300, -50, 0), new WayPoint[] { h }, guard.gameObject);
		LevelKit.OpenPaths(paths);
		// The two NPCs get mirrored offsets, with the talker's to the left and the guard's to the
		// right.
		talker.gameObject.AddComponent<PlaceController>().offset = new Vector3(-60, 0, 0);
		guard.gameObject.AddComponent<PlaceController>().offset = new Vector3(60, 0, 0);
		foreach (Component npc in new Component[] { talker, guard }) {
			npc.GetComponent<tk2dAnimatedSprite>().anim = clips;
			// Each NPC takes one worker for 2 seconds of work. So 3.5 seconds after the clicks
			// both are mid-work, and 2 seconds later the talker is done and back to idle.
			npc.GetComponent<MasterObject>().workTime = 2;
			npc.GetComponent<Resource>().resourceUses[ResourceManager.Types.WORKER] = 1;
		}
		LevelKit.Unit("W1", new Vector3(0, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Unit("W2", new Vector3(0, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Seconds(1);
		Assert.True(talker.GetComponent<tk2dAnimatedSprite>().IsPlaying("idle"));
		LevelKit.Click(talker.gameObject, 0);
		LevelKit.Click(guard.gameObject, 0);
		LevelKit.Seconds(3.5f);
		Assert.True(talker.GetComponent<tk2dAnimatedSprite>().IsPlaying("talk_left"));
		Assert.True(guard.GetComponent<tk2dAnimatedSprite>().IsPlaying("fight_right"));
		LevelKit.Seconds(2);
		Assert.True(talker.GetComponent<tk2dAnimatedSprite>().IsPlaying("idle"));
		Assert.Empty(EngineHost.Errors);
	}

	// Points are read at Start, on the first step.
	static T Animal<T>(Vector3 pos) where T : BrainBehaviour {
		return LevelKit.Object(typeof(T).Name, pos, null, go => {
			LevelKit.Sprite<tk2dAnimatedSprite>(go, "blank").anim = LevelKit.UnitClips;
			go.AddComponent<T>();
		}).GetComponent<T>();
	}

	[Fact]
	public void AnimalsMoveAsTheirGoalsSay() {
		Scene.New();
		Frog frog = Animal<Frog>(new Vector3(100, 100, 0));
		// Points are offsets from the start position: the frog starting at (100, 100) with first
		// point (40, 0) is expected at (140, 100).
		frog.points = new Vector2[] { new Vector2(40, 0), new Vector2(0, 40) };
		Animal<Crab>(Vector3.zero).points = new Vector2[] { new Vector2(-100, 0) };
		Animal<Pig>(Vector3.zero).points = new Vector2[] { new Vector2(0, -50) };
		Snake snake = Animal<Snake>(new Vector3(200, 0, 0));
		Butterfly fly = Animal<Butterfly>(new Vector3(-200, 0, 0));
		Bird bird = Animal<Bird>(Vector3.zero);
		EngineHost.Step();
		// After a single step, the bird is expected to be at or past 960 in x or 720 in y, either
		// way from the origin.
		Assert.True(Mathf.Abs(bird.transform.position.x) >= 960 || Mathf.Abs(bird.transform.position.y) >= 720);
		LevelKit.Seconds(1.5f);
		Assert.True(Near(frog, 140, 100));
		// The snake and butterfly must have moved away from their starts, by more than 0.1 units
		// and by no more than 30 and 50 units.
		Assert.InRange(Vector2.Distance(snake.transform.position, new Vector2(200, 0)), 0.1f, 30);
		Assert.InRange(Vector2.Distance(fly.transform.position, new Vector2(-200, 0)), 0.1f, 50);
		LevelKit.Seconds(2.5f);
		Assert.True(Near(GameObject.Find("Crab").transform, -100, 0));
		Assert.True(Near(GameObject.Find("Pig").transform, 0, -50));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ZInitSortsEverySpriteButTheBackgroundAndTestPathWalksAUnit() {
		PathManager paths = Scene.New();
		WayPoint[] row = Row(paths, null);
		tk2dSprite tree = LevelKit.Sprite<tk2dSprite>(new GameObject("Tree"), "blank");
		tree.transform.position = new Vector3(0, 150, 0);
		tk2dSprite back = LevelKit.Sprite<tk2dSprite>(new GameObject("Back"), "blank");
		back.gameObject.tag = "Background";
		GameObject hidden = LevelKit.Object("Hidden", new Vector3(0, -100, 0), GameObject.Find("Game").transform, go => LevelKit.Sprite<tk2dSprite>(go, "blank"));
		hidden.active = false;
		AIBehaviour walker = LevelKit.Unit("Walker", new Vector3(-300, -150, 0), ResourceManager.Types.ENEMY);
		walker.gameObject.AddComponent<TestPath>().toWaypoint = row[2].gameObject;
		// Two steps let ZInit run its Start.
		new GameObject("Z").AddComponent<ZInit>();
		EngineHost.Step(2);
		// The expected depths fit z = y - 400. The tree at y 150 gets -250, at y 50 it gets -350,
		// and the object at y -100 gets -500.
		Assert.Equal(-250f, tree.transform.position.z);
		Assert.Null(back.GetComponent<ZUpdate>());
		// Being inactive does not exempt an object from getting ZUpdate; only the object tagged
		// Background is skipped.
		Assert.NotNull(hidden.GetComponent<ZUpdate>());
		hidden.active = true;
		tree.transform.position = new Vector3(0, 50, 0);
		EngineHost.Step();
		// Once re-activated, the object's depth follows the same rule after one step, as the
		// tree's does after it moves.
		Assert.Equal(-500f, hidden.transform.position.z);
		Assert.Equal(-350f, tree.transform.position.z);
		LevelKit.Seconds(4);
		// TestPath is expected to carry the walker from home to wp_far within 4 seconds.
		Assert.True(Near(walker, 300, 100));
		Assert.Empty(EngineHost.Errors);
	}
}
