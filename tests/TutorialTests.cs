/*
 * Checks the tutorial layer: DialogPlayer scripts, DialogStep sections read from ini text, and the
 * level briefing. Level rebuilds the scene with the English texts, a Stone named as the goal's
 * completer and a Totem to click, and returns the Totem. Thing places sprite objects with
 * colliders under the Game object, and Player starts a DialogPlayer on a script given inline.
 * Shown reads the text of a spawned message box, or returns null when there is none, so tests
 * follow each script by which box is on screen and by the pause, input and goal state.
 */
using UnityEngine;
using Xunit;

public class TutorialTests {
	/// <summary>
	/// Counts OnPointerDown messages, to show that a click on a non-target while an action waits
	/// does not reach the object.
	/// </summary>
	public class Clicks : MonoBehaviour { public int n; void OnPointerDown() { n++; } }

	// The level is won once the stone is cleared away.
	const string Goal = "[GOAL_1]\ntype=complete\ncompleters=Stone\nheader=g.stone\n";
	/// <summary>
	/// In brief.header, %n is filled with the level number, which gives "Level 2" in the briefing
	/// test.
	/// </summary>
	const string Texts = "tut.hello=Hello, chief\ntut.wood=Click the totem\nbrief.header=Level %n\n";

	static GameObject Thing(string name, Vector3 pos) {
		return LevelKit.Object(name, pos, GameObject.Find("Game").transform, go => {
			LevelKit.Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
		});
	}

	static GameObject Level() {
		Scene.New();
		EngineHost.RegisterAsset("Localization/en", new TextAsset(Texts));
		Thing("Stone", new Vector3(0, 250, 0));
		LevelKit.Goals(new TextAsset(Goal));
		return Thing("Totem", new Vector3(300, 150, 0));
	}

	static DialogPlayer Player(string script) {
		return LevelKit.Object("Dialog", Vector3.zero, null, go => go.AddComponent<DialogPlayer>().dialogFile = new TextAsset(script))
			.GetComponent<DialogPlayer>();
	}

	static tk2dTextMesh Label(string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<tk2dTextMesh>();
	}

	static string Shown(string box) {
		// Spawned boxes carry the "(Clone)" suffix that Instantiate adds; a missing box reads as
		// null.
		GameObject go = GameObject.Find(box + "(Clone)");
		return go == null ? null : go.transform.FindChild("Text").GetComponent<tk2dTextMesh>().text;
	}

	static void ClickAt(float x, float y) {
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
		EngineHost.Step();
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
	}

	[Fact]
	public void ScriptShowsMessageWaitsForClickedTotemAndFinishesTheLevel() {
		GameObject totem = Level();
		// The Stone is destroyed so the goal can complete; the "#" line is a comment, and msg_hero
		// with #Totem brings up the tutorial arrow while time is paused and the Totem stays
		// locked.
		Object.Destroy(GameObject.Find("Stone"));
		Player("# first lesson\nlockfinish\nmsg_hero:tut.hello#Totem\nev_object_clicked:Totem\nfinish\n");
		EngineHost.Step();
		Assert.Equal("Hello, chief", Shown("DialogMessage"));
		Assert.NotNull(GameObject.Find("TutorialArrow_2(Clone)"));
		Assert.True(TimeManager.instance.paused);
		Assert.False(DialogPlayer.GetInstance().IsUnlocked(totem));

		LevelKit.Seconds(1);
		// The first Totem click only dismisses the message: time resumes and the goals are
		// complete, but input stays on until the second click passes ev_object_clicked and reaches
		// finish, which turns input off and pauses time.
		LevelKit.Click(totem, 0);
		Assert.Null(Shown("DialogMessage"));
		Assert.False(TimeManager.instance.paused);
		Assert.True(GoalContainer.instance.allGoalsCompleted);
		Assert.True(InputManager.GetInstance().enabled);

		LevelKit.Click(totem, 0);
		Assert.False(InputManager.GetInstance().enabled);
		Assert.True(TimeManager.instance.paused);
		Assert.Empty(EngineHost.Errors);

		// A listed target destroyed meanwhile is not waited for; a blank line is read past.
		totem = Level();
		// Other is destroyed before the click, so clicking Totem alone satisfies the list, and the
		// blank line before msg_hero is passed over.
		Player("ev_object_clicked:Totem,Other\n\nmsg_hero:tut.hello\n");
		Object.Destroy(Thing("Other", Vector3.zero));
		LevelKit.Click(totem, 0);
		Assert.Equal("Hello, chief", Shown("DialogMessage"));
	}

	[Fact]
	public void ConditionalLinesFollowTheTutorialSettingAndIfExistsSkipsToEndif() {
		// The "!" line shows only with the tutorial on; if_exists:Nowhere skips everything up to
		// its endif, including the blank and "!" lines; if_exists:Totem keeps the "<" line, which
		// shows in the reverse box; wait:1 delays "last"; the final if_exists without an endif
		// leaves nothing more to show.
		string script = "!msg_hero:tut.hello\nif_exists:Nowhere\nmsg_hero:skipped\n\n!msg_hero:skipped\nendif\nif_exists:Totem\n<msg_elder:tut.wood\nendif\nwait:1\nmsg_hero:last\nif_exists:Nowhere\nmsg_hero:no endif\n";
		try {
			foreach (bool tutorial in new bool[] { true, false }) {
				Level();
				DataStorage.GetInstance().SetBool("tutorial_enabled", tutorial);
				Player(script);
				EngineHost.Step();
				if (tutorial) {
					Assert.Equal("Hello, chief", Shown("DialogMessage"));
					LevelKit.Seconds(1);
					// (-300, 0) hits no object, so this click only dismisses the box.
					ClickAt(-300, 0);
				}
				Assert.Equal("Click the totem", Shown("DialogMessageReverse"));
				Assert.Null(Shown("DialogMessage"));
				LevelKit.Seconds(1);
				ClickAt(-300, 0);
				Assert.Null(Shown("DialogMessageReverse"));
				Assert.Null(Shown("DialogMessage"));
				LevelKit.Seconds(1.5f);
				Assert.Equal("last", Shown("DialogMessage"));
				LevelKit.Seconds(1);
				ClickAt(-300, 0);
				Assert.Null(Shown("DialogMessage"));
				Assert.Empty(EngineHost.Errors);
			}
		} finally {
			// The setting is put back to true so that later tests are not left with the tutorial
			// off.
			DataStorage.GetInstance().SetBool("tutorial_enabled", true);
		}
	}

	[Fact]
	public void ActionWaitsForItsTargetAndTimerPauseIsRestoredOnlyByItsOwner() {
		GameObject totem = Level();
		totem.AddComponent<EventDispatcher>();
		Clicks other = Thing("Other", new Vector3(-300, 150, 0)).AddComponent<Clicks>();
		other.gameObject.AddComponent<EventDispatcher>();
		EngineHost.Step();
		// The test pauses time before the script starts, so that pause was not set by the action.
		TimeManager.instance.paused = true;
		Player("act_hero:tut.wood#Totem\nmsg_hero:tut.hello\nact_elder:tut.wood#Other\n");
		EngineHost.Step();
		Assert.Equal("Click the totem", Shown("DialogMessage"));
		LevelKit.Seconds(1);
		// A click on Other neither reaches its Clicks nor ends the action aimed at Totem, and the
		// pause set by the test survives when that action ends.
		LevelKit.Click(other.gameObject, 0);
		Assert.Equal(0, other.n);
		Assert.Equal("Click the totem", Shown("DialogMessage"));

		LevelKit.Click(totem, 0);
		Assert.Equal("Hello, chief", Shown("DialogMessage"));
		Assert.True(TimeManager.instance.paused);

		// The pause is lifted by whoever set it; the next action pauses the running timer itself.
		TimeManager.instance.paused = false;
		LevelKit.Seconds(1);
		// Dismissing msg_hero starts act_elder, which pauses the running timer; destroying its
		// target Other ends the action and lifts that pause.
		ClickAt(0, 0);
		EngineHost.Step();
		Assert.True(TimeManager.instance.paused);
		Object.Destroy(other.gameObject);
		LevelKit.Seconds(1);
		Assert.False(TimeManager.instance.paused);
		Assert.Null(Shown("DialogMessage"));
		Assert.Empty(EngineHost.Errors);

		// With an arrow at coordinates and no target the action waits for a click.
		Level();
		// With @ coordinates and no # target, any click ends the action.
		Player("act_hero:tut.wood@200,-50,90\n");
		LevelKit.Seconds(1);
		Assert.Equal("Click the totem", Shown("DialogMessage"));
		ClickAt(0, 0);
		Assert.Null(Shown("DialogMessage"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DialogStepFromIniWaitsForItsTargetThenItsBoxCompletesTheLevel() {
		GameObject totem = Level();
		totem.AddComponent<EventDispatcher>();
		GameObject wood = Thing("Wood", new Vector3(-300, 150, 0));
		GameObject hidden = Thing("Hidden", new Vector3(0, 150, 0));
		hidden.active = false;
		// In the ini text a lone backslash becomes a line break, so the text Build\a hut shows as
		// Build, then a new line, then a hut.
		IniParser ini = new IniParser(new TextAsset("[STEP_1]\ntarget=Totem\ntargetEvent=object_clicked\nstartDelay=1\n" +
			"text=Build\\a hut\nperson=brother_big_icon\ntype=right\nunlockedObjects=Totem\ndisableCollider=Wood\n" +
			"activate=Hidden\narrowTarget=Totem\ncomplete=true\n"));
		DialogStep step = DialogStep.LoadStep(ini, 1);
		// No box appears before the Totem is clicked, and none half a second after the click; with
		// startDelay=1 the box is there 1.5 seconds after the click.
		LevelKit.Seconds(2);
		Assert.Null(GameObject.Find("DialogMessageReverse(Clone)"));

		LevelKit.Click(totem, 0);
		LevelKit.Seconds(0.5f);
		Assert.Null(GameObject.Find("DialogMessageReverse(Clone)"));
		LevelKit.Seconds(1);
		GameObject box = GameObject.Find("DialogMessageReverse(Clone)");
		Assert.Equal("Build\na hut", box.transform.FindChild("Text").GetComponent<tk2dTextMesh>().text);
		// The right-type box sits at (-37, -192, -999); the step has turned Wood's collider off,
		// activated Hidden, unlocked Totem but not Wood, and disabled input without pausing time.
		Assert.Equal(new Vector3(-37, -192, -999), box.transform.position);
		Assert.False(wood.collider.enabled);
		Assert.True(hidden.active);
		Assert.True(step.IsUnlocked(totem) && !step.IsUnlocked(wood));
		Assert.False(InputManager.GetInstance().enabled);
		Assert.False(TimeManager.instance.paused);

		ClickAt(-37, -192);
		Assert.True(TimeManager.instance.paused);

		// A step that activates an object missing from the scene still shows its box.
		DialogStep.LoadStep(new IniParser(new TextAsset("[STEP_2]\nactivate=Nowhere\ntext=Next\nperson=x\n")), 2);
		LevelKit.Seconds(0.1f);
		Assert.Equal("Next", Shown("DialogMessage"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BriefingFillsItsSectionPausesTheLevelAndItsStartButtonBringsTheDialogBack() {
		LevelKit.Start();
		EngineHost.RegisterAsset("Localization/en", new TextAsset(Texts));
		EngineHost.RegisterAsset("Levels/order", new TextAsset("level_1\nlevel_2\n"));
		BriefingScreen briefing = null;
		EngineHost.RegisterScene("level_2", () => {
			LevelKit.Managers();
			Thing("Stone", new Vector3(0, 250, 0));
			LevelKit.Goals(new TextAsset(Goal));
			briefing = LevelKit.Object("Briefing", new Vector3(0, 0, -100), null, go => {
				LevelKit.Sprite<tk2dSprite>(go, "blank");
				Label("Header", go.transform).gameObject.AddComponent<LocalizationTextMesh>();
				Label("Description", go.transform);
				GameObject section = new GameObject("Section");
				section.transform.parent = go.transform;
				for (int i = 1; i <= 3; i++) {
					GameObject g = new GameObject("GoalBriefing" + i);
					g.transform.parent = section.transform;
					// Goal slots sit 30 units apart going down: y = -30, -60, -90.
					g.transform.localPosition = new Vector3(0, -30 * i, 0);
					Label("Goal", g.transform);
				}
				GameObject button = LevelKit.Sprite<tk2dSprite>(new GameObject("Start"), "blank").gameObject;
				button.transform.parent = go.transform;
				button.transform.position = new Vector3(0, -250, -100);
				button.AddComponent<BoxCollider>();
				ButtonBehaviour bb = button.AddComponent<ButtonBehaviour>();
				bb.target = go;
				bb.message = "OnButtonStart";
				BriefingScreen bs = go.AddComponent<BriefingScreen>();
				bs.level = 2;
				bs.textAsset = new TextAsset("[level_2]\nheader=brief.header\ndescription=Wood\\for winter\ngoal_1=Chop\ngoal_2=Store\n");
			}).GetComponent<BriefingScreen>();
			// The script begins with click, which waits on the ClickToContinue prompt before
			// showing its message.
			Player("click\nmsg_hero:tut.hello\n");
		});
		EngineHost.LoadScene("level_2");
		LevelKit.Seconds(0.1f);
		Transform t = briefing.transform;
		Assert.Equal("Level 2", t.FindChild("Header").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("Wood\nfor winter", t.FindChild("Description").GetComponent<tk2dTextMesh>().text);
		Transform goals = t.FindChild("Section");
		Assert.Equal("Store", goals.FindChild("GoalBriefing2").GetComponentInChildren<tk2dTextMesh>().text);
		// Only two goals are given, so GoalBriefing3 is hidden; the test expects GoalBriefing2 to
		// be moved to x = -50.
		Assert.Equal(-50, goals.FindChild("GoalBriefing2").localPosition.x);
		Assert.False(goals.FindChild("GoalBriefing3").gameObject.active);
		// While the briefing shows, the dialog player is inactive, time is paused and input is
		// off.
		Assert.False(DialogPlayer.GetInstance().gameObject.active);
		Assert.True(TimeManager.instance.paused);
		Assert.False(InputManager.GetInstance().enabled);

		LevelKit.Click(t.FindChild("Start").gameObject, 0);
		LevelKit.Seconds(1);
		// briefing == null uses Unity's overloaded equality, which is true for a destroyed object;
		// Assert.Null would check the raw reference instead.
		Assert.True(briefing == null);
		Assert.True(DialogPlayer.GetInstance().gameObject.active);
		GameObject prompt = GameObject.Find("ClickToContinue(Clone)");
		Assert.True(InputManager.GetInstance().enabled);

		LevelKit.Click(prompt, 0);
		LevelKit.Seconds(0.1f);
		Assert.Null(GameObject.Find("ClickToContinue(Clone)"));
		Assert.Equal("Hello, chief", Shown("DialogMessage"));
		Assert.True(Object.FindObjectOfType(typeof(DialogMessage)) is DialogMessage m && m.unpauseTimer);
		Assert.Empty(EngineHost.Errors);
	}
}
