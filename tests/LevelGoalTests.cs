/*
 * Plays level_3, whose goals are read from text made of [GOALn] sections and an optional [time]
 * section. The facts check goal texts, completion, the finish sequence and the stored results.
 * Level wipes saved data, starts an engine, and registers level_3 together with the select_level
 * scene that follows it; it then loads level_3 and lets one second pass. AddWood changes the stock
 * and steps once so goal texts catch up. Goal and the Text overloads look up a goal by section
 * name and read text meshes on it or under the final window.
 */
using UnityEngine;
using Xunit;

public class LevelGoalTests {
	/// <summary>
	/// Three wood meets this goal. show_count appends the progress to the header, as in "Wood
	/// (0/3)".
	/// </summary>
	const string WoodGoal = "[GOAL1]\nheader=Wood\ntype=resource\nresource=wood\ncount=3\nshow_count=true\n";

	// Scene "level_3": home, a wood pile, a worker and the goals read from the file; "select_level" comes next.
	static Resource Level(string goals) {
		// Clears saved data from earlier facts, so passed flags, best times and awards start
		// empty.
		if (Scene.Home != null) DataStorage.RemoveStorageFolder();
		LevelKit.Start();
		Resource pile = null;
		// Only a camera, which is enough for the load after the final window to land in.
		EngineHost.RegisterScene("select_level", () => LevelKit.Camera());
		EngineHost.RegisterScene("level_3", () => {
			PathManager paths = LevelKit.Managers();
			GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
			// In this scene the pile needs only the one worker, so clicking it starts gathering at
			// once.
			pile = LevelKit.Pile("Wood", new Vector3(300, 150, 0), 2f,
				new object[] { ResourceManager.Types.WORKER, 1 }, new object[] { ResourceManager.Types.WOOD, 3 });
			WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
			LevelKit.WayPoint(paths, "wp_wood", new Vector3(300, 100, 0), new WayPoint[] { a }, pile.gameObject);
			LevelKit.OpenPaths(paths);
			LevelKit.Unit("Worker", new Vector3(-250, -150, 0), ResourceManager.Types.WORKER);
			// The crates hang under the scene's Game object so that goals can name them as
			// completers.
			new GameObject("Crate1").transform.parent = GameObject.Find("Game").transform;
			new GameObject("Crate2").transform.parent = GameObject.Find("Game").transform;
			LevelKit.Goals(new TextAsset(goals));
		});
		EngineHost.LoadScene("level_3");
		LevelKit.Seconds(1);
		return pile;
	}

	static void AddWood(int n) { ResourceManager.GetInstance().AddResource(ResourceManager.Types.WOOD, n); EngineHost.Step(); }

	static GameObject Goal(string name) { return GoalLoader.Find(name); }
	static string Text(GameObject go) { return go.GetComponent<tk2dTextMesh>().text; }
	static string Text(GameObject final, string child) { return Text(final.transform.FindChild(child).gameObject); }

	/// <summary>
	/// Gold time is 60 s. Clicking the pile sends the worker, and within 900 frames, 15 s at 60 a
	/// second, three wood arrive and meet the goal.
	/// </summary>
	[Fact]
	public void ReachedGoalFinishesTheLevelAndTheFinalWindowLoadsTheNextScene() {
		Resource pile = Level("[time]\ngold=60\n" + WoodGoal);
		Assert.Equal("Wood (0/3)", Text(Goal("GOAL1")));
		LevelKit.Click(pile.gameObject, 0);
		BaseGoal goal = Goal("GOAL1").GetComponent<BaseGoal>();
		for (int i = 0; i < 900 && !goal.complete; i++) EngineHost.Step();
		Assert.True(goal.complete);
		EngineHost.Step();
		// One step after the goal completes, the container reports every goal done, turns input
		// off and pauses the timer.
		Assert.True(GoalContainer.instance.allGoalsCompleted);
		Assert.False(InputManager.GetInstance().enabled);
		Assert.True(TimeManager.instance.paused);
		int time = TimeManager.instance.timeLeft;
		// The wide range allows for how many frames the gathering trip takes.
		Assert.InRange(time, 5, 15);
		// level_3_passed is not written yet at completion. It appears during the 180 finishing
		// frames, in which the worker dances.
		Assert.False(DataStorage.GetInstance().GetBool("level_3_passed", false));

		bool danced = false;
		for (int i = 0; i < 180; i++) {
			EngineHost.Step();
			danced |= GameObject.Find("Worker").GetComponent<tk2dAnimatedSprite>().IsPlaying("dance");
		}
		Assert.True(danced);
		Assert.True(DataStorage.GetInstance().GetBool("level_3_passed", false));
		GameObject final = GoalContainer.instance.FinalWindow;
		// The timer stayed paused, so time left still matches the value read before the finish.
		Assert.Equal(time, TimeManager.instance.timeLeft);
		tk2dSprite award = final.transform.FindChild("Award").GetComponent<tk2dSprite>();
		Assert.Equal(award.GetSpriteIdByName("gold"), award.spriteId);
		Assert.EndsWith(" " + TimeManager.GetTime(time), Text(final, "TextTop"));
		Assert.EndsWith(" " + TimeManager.GetTime(time), Text(final, "TextBottom"));
		Assert.Equal("Gold", TimeManager.GetAwardForLevel("level_3"));

		// The window's button leads to select_level within 4 s.
		LevelKit.Click(final.transform.FindChild("Button").gameObject, 0);
		LevelKit.Seconds(4);
		Assert.Equal("select_level", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void GoalsFollowTheStockAndTheCompletersAndOpenTheirActivateList() {
		// GOAL1 counts wood toward five and activates GOAL3 when met. GOAL2 counts crates, whether
		// they finish through an OnActionComplete message or by being destroyed.
		Level("[GOAL1]\nheader=Wood\nresource=wood\ncount=5\nshow_count=true\nactivate=GOAL3\n" +
			"[GOAL2]\nheader=Crates\ntype=complete\ncompleters=Crate1, Crate2\n" +
			"[GOAL3]\nheader=More\nresource=wood\ncount=5\ninactive=true\n");
		GameObject crate1 = GameObject.Find("Crate1"), crate2 = GameObject.Find("Crate2");
		// With no [time] section, goldTime is 100.
		Assert.Equal(100, TimeManager.instance.goldTime);
		// Naming a crate as a completer gives it a GoalCompleter, and Links keeps the listed
		// order.
		Assert.NotNull(crate2.GetComponent<GoalCompleter>());
		Assert.Equal(new GameObject[] { crate1, crate2 }, Goal("GOAL2").GetComponent<BaseGoal>().Links);
		Assert.False(Goal("GOAL3").active);
		Assert.Equal("Crates (0/2)", Text(Goal("GOAL2")));

		AddWood(2);
		Assert.Equal("Wood (2/5)", Text(Goal("GOAL1")));
		crate1.SendMessage("OnActionComplete");
		LevelKit.Seconds(1);
		Assert.Equal("Crates (1/2)", Text(Goal("GOAL2")));
		Object.Destroy(crate2);
		LevelKit.Seconds(1);
		Assert.True(Goal("GOAL2").GetComponent<BaseGoal>().complete);
		Assert.Equal("Crates (2/2)", Text(Goal("GOAL2")));
		// A completed goal's marker switches to the task_completed sprite.
		tk2dSprite marker = Goal("GOAL2").GetComponentInChildren<tk2dSprite>();
		Assert.Equal(marker.GetSpriteIdByName("task_completed"), marker.spriteId);
		LevelKit.Seconds(2);
		Vector3 text = Boundaries.GetBounds(GameObject.Find("Goals/TextMesh")).max, open = Goal("GOAL1").transform.position;
		// After 2 s, the open GOAL1 sits to the right of and below the Goals heading, and the
		// completed GOAL2 is moved more than 40 units below GOAL1.
		Assert.True(open.x > text.x && open.y < text.y && Goal("GOAL2").transform.position.y < open.y - 40);

		// lockfinish holds the finish back: with every goal done, input stays enabled until
		// ProcessFinish runs, and only then does the final window appear.
		GoalContainer.instance.lockfinish = true;
		AddWood(3);
		Assert.True(Goal("GOAL1").GetComponent<BaseGoal>().complete);
		Assert.True(Goal("GOAL3").active);
		LevelKit.Seconds(4);
		// GOAL3 has no show_count, so its text is the bare header.
		Assert.Equal("More", Text(Goal("GOAL3")));
		Assert.True(GoalContainer.instance.allGoalsCompleted);
		Assert.True(InputManager.GetInstance().enabled);
		GoalContainer.instance.ProcessFinish();
		LevelKit.Seconds(4);
		Assert.NotNull(GoalContainer.instance.FinalWindow);
		Assert.Empty(EngineHost.Errors);
	}

	// The stored best time and award are kept against a worse result and replaced by a better one.
	[Theory]
	[InlineData(1, 3, "Gold", "bronze", 3, "Gold")]
	[InlineData(60, 500, "Bronze", "gold", 4, "Gold")]
	public void BestTimeAndAwardAreKept(int gold, int best, string award, string shown, int keptBest, string keptAward) {
		// Row one has gold at 1 s and a stored best of 3 with Gold. The 0:04 result shows bronze,
		// but 3 and Gold are kept. Row two has gold at 60 and a stored 500 with Bronze. The same
		// result shows gold and replaces both with 4 and Gold.
		Level("[time]\ngold=" + gold + "\n" + WoodGoal);
		DataStorage.GetInstance().SetInt("level_3_best_time", best);
		DataStorage.GetInstance().SetString("level_3_award", award);
		// This wait sets the finishing time that TextTop shows as 0:04.
		LevelKit.Seconds(3.5f);
		AddWood(3);
		LevelKit.Seconds(4);
		GameObject final = GoalContainer.instance.FinalWindow;
		tk2dSprite sprite = final.transform.FindChild("Award").GetComponent<tk2dSprite>();
		Assert.Equal(sprite.GetSpriteIdByName(shown), sprite.spriteId);
		Assert.EndsWith(" 0:04", Text(final, "TextTop"));
		// TextBottom shows the best time after the update, whether that is the stored one or the
		// new one.
		Assert.EndsWith(" " + TimeManager.GetTime(keptBest), Text(final, "TextBottom"));
		Assert.Equal(keptBest, TimeManager.GetBestLevelResult("level_3"));
		Assert.Equal(keptAward, TimeManager.GetAwardForLevel("level_3"));
	}
}
