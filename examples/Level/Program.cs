// The start: plays one level on the stand-in engine. The host does the engine's part: it builds the
// level scene the editor would hold, clicks like a player and prints what the game does.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays level_1 on the engine host and prints what happens. Main registers the localization asset
/// and two scenes, then loads level_1, which BuildLevel fills. It clicks both wood piles, then
/// steps half a second at a time until 60 seconds of engine time pass or the scene changes. It
/// prints each change in wood stock, the completion of GOAL_1 and the final window's texts, then
/// clicks that window's button. The exit code reports whether select_level ended up loaded without
/// host errors.
/// </summary>
public static class Program {
	static string Data(string file) {
		// Data files are read from a Data folder beside the built program, not from the working
		// directory.
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file));
	}

	// The scene "level_1": two wood piles, a home with two workers, the paths between them, the
	// goals of Data/level_1.ini and the scene loader.
	static void BuildLevel() {
		PathManager paths = LevelKit.Managers();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		TextAsset objects = new TextAsset(Data("objects.ini"));
		GameObject wood1 = LevelKit.Pile("Wood1", new Vector3(250, 150, 0), 2f, objects, "wood_pile").gameObject;
		GameObject wood2 = LevelKit.Pile("Wood2", new Vector3(300, -150, 0), 2f, objects, "wood_pile").gameObject;
		// Links run one way, towards home: each wood waypoint names wp_cross, and wp_cross names
		// wp_home. The attached object ties a waypoint to the building or pile it serves.
		WayPoint atHome = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		WayPoint cross = LevelKit.WayPoint(paths, "wp_cross", Vector3.zero, new WayPoint[] { atHome });
		LevelKit.WayPoint(paths, "wp_wood1", new Vector3(250, 100, 0), new WayPoint[] { cross }, wood1);
		LevelKit.WayPoint(paths, "wp_wood2", new Vector3(300, -100, 0), new WayPoint[] { cross }, wood2);
		// The paths are opened only after all four waypoints exist, as in a loaded scene.
		LevelKit.OpenPaths(paths);
		LevelKit.Unit("Worker1", new Vector3(-250, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Unit("Worker2", new Vector3(-350, -150, 0), ResourceManager.Types.WORKER);
		LevelKit.Goals(new TextAsset(Data("level_1.ini")));
		new GameObject("Preloader").AddComponent<Preloader>();
	}

	static void Say(string what) {
		// Time is printed five wide with one decimal, so 2.5 seconds shows as "[  2.5s]".
		Console.WriteLine(string.Format("[{0,5:0.0}s] {1}", Time.time, what));
	}

	public static void Main() {
		LevelKit.Start();
		EngineHost.RegisterAsset("Localization/en", new TextAsset(Data("en.txt")));
		EngineHost.RegisterScene("level_1", BuildLevel);
		EngineHost.RegisterScene("select_level", () => new GameObject("Map"));
		EngineHost.LoadScene("level_1");
		LevelKit.Seconds(1);
		Say("scene " + Application.loadedLevelName + ": workers " + ResourceManager.GetInstance().GetCount(ResourceManager.Types.WORKER)
			+ ", wood " + ResourceManager.GetInstance().GetCount(ResourceManager.Types.WOOD));

		foreach (string pile in new string[] { "Wood1", "Wood2" }) {
			LevelKit.Click(GameObject.Find(pile), 0);
			Say("clicked " + pile + ": task queued " + TaskManager.GetInstance().HaveTaskOnTarget(GameObject.Find(pile))
				+ ", marker " + (GameObject.Find(pile).GetComponentInChildren<TaskMarker>() != null));
		}

		int wood = 0;
		bool goalDone = false, clickedNext = false;
		// Each pass runs 30 frames of 1/60 second, so at most 120 passes happen before the
		// 60-second cap.
		while (Time.time < 60) {
			LevelKit.Seconds(0.5f);
			if (Application.loadedLevelName != "level_1") {
				break;
			}
			if (ResourceManager.GetInstance().GetCount(ResourceManager.Types.WOOD) != wood) {
				wood = ResourceManager.GetInstance().GetCount(ResourceManager.Types.WOOD);
				Say("wood in stock: " + wood);
			}
			GoalResource goal = GameObject.Find("GOAL_1").GetComponent<GoalResource>();
			// goalDone and clickedNext latch, so each event is printed and acted on once while the
			// loop keeps polling.
			if (goal.complete && !goalDone) {
				goalDone = true;
				Say("goal completed: " + goal.GetComponent<tk2dTextMesh>().text);
			}
			GameObject final = GoalContainer.instance.FinalWindow;
			if (final != null && !clickedNext) {
				clickedNext = true;
				Say("level complete: " + final.transform.FindChild("AwardText").GetComponent<tk2dTextMesh>().text
					+ " | " + final.transform.FindChild("TextTop").GetComponent<tk2dTextMesh>().text
					+ " | " + final.transform.FindChild("TextBottom").GetComponent<tk2dTextMesh>().text
					+ " | level_1_passed = " + DataStorage.GetInstance().GetBool("level_1_passed", false));
				LevelKit.Click(final.transform.FindChild("Button").gameObject, 0);
				Say("clicked the final window's button");
			}
		}
		Say("scene " + Application.loadedLevelName + " loaded");
		foreach (string error in EngineHost.Errors) {
			Say("error: " + error);
		}
		// Exits with 0 only when select_level is loaded and the host logged no errors; otherwise
		// 1.
		Environment.Exit(Application.loadedLevelName == "select_level" && EngineHost.Errors.Count == 0 ? 0 : 1);
	}
}
