// The host's part of a level on the stand-in engine: the prefabs and the scene objects that the
// engine's editor would hold, built in code. No game rule lives here; the scripts in src/ run them.
using System;
using UnityEngine;

public static class LevelKit {
	public static tk2dSpriteCollectionData Sprites;
	public static tk2dSpriteAnimation UnitClips;

	static readonly string[] spriteNames = {
		"blank", "wood_icon", "worker_icon", "warrior_icon", "brother_big_icon", "brother_small_icon", "enemy_icon",
		"task_point", "task_completed", "gold", "silver", "bronze", "gold_panel", "silver_panel", "bronze_panel",
		"slot_disabled", "slot_available", "slot_waiting", "slot_unavailable", "marker", "arrow" };
	static readonly string[] unitClipNames = {
		"idle", "idle_down", "dance", "success", "fail", "work",
		"run_left", "run_right", "run_up", "run_down", "run_m_left", "run_m_right", "run_m_up", "run_m_down",
		"walk_left", "walk_right", "walk_up", "walk_down" };

	// A new engine with the screen, the art (blank placeholders) and every prefab a level loads.
	public static void Start() {
		EngineHost.Reset();
		EngineHost.SetScreen(1024, 768);
		GameObject art = EngineHost.Prefab("Art");
		Sprites = art.AddComponent<tk2dSpriteCollectionData>();
		Sprites.materials = new Material[] { new Material(Shader.Find("Sprite")) };
		Sprites.textures = new Texture[] { new Texture2D(1, 1) };
		Sprites.spriteDefinitions = new tk2dSpriteDefinition[spriteNames.Length];
		for (int i = 0; i < spriteNames.Length; i++) {
			Sprites.spriteDefinitions[i] = new tk2dSpriteDefinition { name = spriteNames[i], boundsData = new Vector3[] { Vector3.zero, new Vector3(48, 48, 0) } };
		}
		UnitClips = art.AddComponent<tk2dSpriteAnimation>();
		UnitClips.clips = new tk2dSpriteAnimationClip[unitClipNames.Length];
		for (int i = 0; i < unitClipNames.Length; i++) {
			UnitClips.clips[i] = new tk2dSpriteAnimationClip { name = unitClipNames[i], fps = 10,
				frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() } };
		}
		RegisterPrefabs();
	}

	static void RegisterPrefabs() {
		Manager<TaskManager>("Managers/TaskManager");
		Manager<GameUIAnimations>("Managers/GameUIAnimations");
		Manager<GameAnimations>("Managers/GameAnimations");
		Manager<CastManager>("Managers/CastManager");
		Manager<PauseManager>("Managers/PauseManager");

		tk2dSprite marker = SpritePrefab("TaskMarker", "marker");
		marker.gameObject.AddComponent<TaskMarker>();
		EngineHost.RegisterPrefab("UI/Game/TaskMarker", marker.gameObject);
		EngineHost.RegisterPrefab("UI/Game/TaskMarkerDel", SpritePrefab("TaskMarkerDel", "marker").gameObject);
		EngineHost.RegisterPrefab("UI/Game/pathMarker", SpritePrefab("pathMarker", "marker").gameObject);
		EngineHost.RegisterPrefab("UI/Game/goalMarker", SpritePrefab("goalMarker", "task_point").gameObject);
		EngineHost.RegisterPrefab("Tutorials/TutorialArrow_2", SpritePrefab("TutorialArrow_2", "arrow").gameObject);
		EngineHost.RegisterPrefab("UI/Game/Popup/AwardIcon", SpritePrefab("AwardIcon", "gold_panel").gameObject);

		tk2dSprite icon = SpritePrefab("ResourceIcon", "wood_icon");
		Text("Count", icon.transform);
		EngineHost.RegisterPrefab("UI/Game/ResourceIcon", icon.gameObject);
		tk2dSprite popupIcon = SpritePrefab("PopupIcon", "wood_icon");
		Text("Count", popupIcon.transform);
		EngineHost.RegisterPrefab("UI/Game/Popup/PopupIcon", popupIcon.gameObject);
		EngineHost.RegisterPrefab("UI/Game/Popup/PopupHeader", Text("PopupHeader", null).gameObject);
		EngineHost.RegisterPrefab("UI/Game/Popup/PopupText", Text("PopupText", null).gameObject);

		GameObject popup = EngineHost.Prefab("PopupHint");
		popup.AddComponent<MeshFilter>();
		popup.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Popup"));
		popup.renderer.sharedMaterial.mainTexture = new Texture2D(64, 64);
		// ShowMessage lays its header in the prefab's frame, from its middle: one line, 20 high and 170 wide from the
		// middle. The frame's sizes are kept as the editor saves them (PopupMesh runs in edit mode).
		PopupHint frame = popup.AddComponent<PopupHint>();
		frame.sx = 300;
		frame.sy = 20;
		frame.CreateSquares(frame.sx, frame.sy);
		EngineHost.RegisterPrefab("UI/Game/Popup/PopupHint", popup);

		GameObject bar = EngineHost.Prefab("RoundBar");
		SpritePrefab("Bar", "blank").transform.parent = bar.transform;
		SpritePrefab("Icon", "blank").transform.parent = bar.transform;
		bar.AddComponent<RoundBar>();
		EngineHost.RegisterPrefab("UI/Game/RoundBar", bar);

		foreach (string name in new string[] { "TaskCompletedEmitter", "StarTrack", "DestroyedTower" }) {
			GameObject fx = EngineHost.Prefab(name);
			fx.AddComponent<ParticleSystem>();
			EngineHost.RegisterPrefab("Effects/" + name, fx);
		}
		GameObject trail = EngineHost.Prefab("TrailEffect");
		trail.AddComponent<tk2dTrailParent>();
		EngineHost.RegisterPrefab("Effects/TrailEffect", trail);
		EngineHost.RegisterPrefab("Effects/TrailSprite", SpritePrefab("TrailSprite", "blank").gameObject);
		EngineHost.RegisterPrefab("Effects/SnowFlake", SpritePrefab("SnowFlake", "blank").gameObject);
		EngineHost.RegisterPrefab("UI/MapTrackMarker", SpritePrefab("MapTrackMarker", "blank").gameObject);
		GameObject rune = SpritePrefab("RuneSprite", "blank").gameObject;
		rune.AddComponent<Animation>().clip = new AnimationClip("rune", 1f);
		rune.AddComponent<RuneSprite>();
		EngineHost.RegisterPrefab("Gestures/RuneSprite", rune);

		// The tutorial's message boxes: the persons' faces on their backing, the face and text DialogStep sets,
		// the click prompt it hides and a collider for its click; then the click prompt and its arrow.
		foreach (string name in new string[] { "DialogMessage", "DialogMessageReverse" }) {
			GameObject box = EngineHost.Prefab(name);
			box.transform.position = new Vector3(0, -300, -50);
			box.AddComponent<BoxCollider>().size = new Vector3(300, 100, 1);
			tk2dSprite back = SpritePrefab("Face_Back", "blank");
			back.transform.parent = box.transform;
			SpritePrefab("hero", "brother_big_icon").transform.parent = back.transform;
			SpritePrefab("elder", "brother_small_icon").transform.parent = back.transform;
			SpritePrefab("Face", "blank").transform.parent = box.transform;
			Text("Text", box.transform);
			EngineHost.Prefab("ClickToContinue").transform.parent = box.transform;
			EngineHost.RegisterPrefab("Dialogs/" + name, box);
		}
		GameObject prompt = EngineHost.Prefab("ClickToContinue");
		prompt.transform.position = new Vector3(0, 300, -50);
		prompt.AddComponent<BoxCollider>().size = new Vector3(200, 50, 1);
		prompt.AddComponent<ClickToContinue>();
		EngineHost.RegisterPrefab("UI/ClickToContinue", prompt);
		EngineHost.RegisterPrefab("Tutorials/TutorialArrow_3", SpritePrefab("TutorialArrow_3", "arrow").gameObject);

		// The yes/no window: the question and the two buttons that Window wires.
		GameObject window = EngineHost.Prefab("Window");
		window.AddComponent<Window>();
		Text("Text", window.transform);
		foreach (string name in new string[] { "Yes", "No" }) {
			Transform answer = SpritePrefab(name, "blank").transform;
			answer.parent = window.transform;
			answer.localPosition = new Vector3(name == "Yes" ? -100 : 100, -100, 0);
		}
		EngineHost.RegisterPrefab("UI/Window", window);

		GoalPrefab<GoalComplete>("Goals/GoalComplete");
		GoalPrefab<GoalResource>("Goals/GoalResource");

		GameObject final = EngineHost.Prefab("Final");
		SpritePrefab("Award", "gold").transform.parent = final.transform;
		foreach (string name in new string[] { "AwardText", "TextTop", "TextBottom" }) {
			Text(name, final.transform);
		}
		tk2dSprite button = SpritePrefab("Button", "blank");
		button.transform.parent = final.transform;
		button.gameObject.AddComponent<BoxCollider>();
		button.gameObject.AddComponent<SlicedButton>();
		EngineHost.RegisterPrefab("UI/Final", final);

		GameObject loader = EngineHost.Prefab("LoaderScreen");
		SpritePrefab("Bar", "blank").transform.parent = loader.transform;
		EngineHost.RegisterPrefab("Preloader/LoaderScreen", loader);
		Manager<Preloader>("Preloader/Preloader");

		GameObject boat = EngineHost.Prefab("boat");
		Sprite<tk2dAnimatedSprite>(boat, "blank").anim = UnitClips;
		boat.AddComponent<Transport>();
		EngineHost.RegisterPrefab("Transport/boat", boat);
	}

	static void Manager<T>(string path) where T : Component {
		GameObject go = EngineHost.Prefab(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<T>();
		EngineHost.RegisterPrefab(path, go);
	}

	static void GoalPrefab<T>(string path) where T : BaseGoal {
		tk2dTextMesh goal = Text(path.Substring(path.IndexOf('/') + 1), null);
		T g = goal.gameObject.AddComponent<T>();
		g.Links = g.Activate = new GameObject[0]; // empty, as the editor saves a prefab's arrays
		EngineHost.RegisterPrefab(path, goal.gameObject);
	}

	static tk2dSprite SpritePrefab(string name, string sprite) {
		return Sprite<tk2dSprite>(EngineHost.Prefab(name), sprite);
	}

	public static T Sprite<T>(GameObject go, string sprite) where T : tk2dSprite {
		T s = go.AddComponent<T>();
		s.SwitchCollectionAndSprite(Sprites, Sprites.GetSpriteIdByName(sprite));
		return s;
	}

	public static tk2dTextMesh Text(string name, Transform parent) {
		GameObject go = EngineHost.Prefab(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<tk2dTextMesh>();
	}

	// A scene object made inactive, so that the fields set in init are in place before Awake.
	public static GameObject Object(string name, Vector3 position, Transform parent, Action<GameObject> init) {
		GameObject go = new GameObject(name);
		go.active = false;
		go.transform.position = position;
		if (parent != null) go.transform.parent = parent;
		init(go);
		go.active = true;
		return go;
	}

	public static Camera Camera() {
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		go.AddComponent<Ortho2dCamera>();
		return go.GetComponent<Camera>();
	}

	// The level's roots and managers: camera, "Game" with TaskManager and the input managers,
	// and the paths, left inactive until their waypoints are in (OpenPaths), as a loaded scene has them.
	public static PathManager Managers() {
		Camera();
		GameObject game = new GameObject("Game");
		game.AddComponent<TaskManager>();
		game.AddComponent<InputManager>();
		game.AddComponent<UIInputManager>();
		game.AddComponent<ResourceManager>();
		GameObject paths = new GameObject("Paths");
		paths.active = false;
		paths.transform.parent = game.transform;
		return paths.AddComponent<PathManager>();
	}

	public static void OpenPaths(PathManager paths) {
		paths.gameObject.active = true;
	}

	// "Goals" with its text at the top left, container, loader and timer. The container lays the goals
	// out from the text's world bounds in its own space, so it stays at the origin.

	public static GameObject Goals(TextAsset goalFile) {
		return Object("Goals", new Vector3(0, 0, -10), null, go => {
			GameObject text = new GameObject("TextMesh");
			text.transform.parent = go.transform;
			text.transform.localPosition = new Vector3(-500, 360, 0);
			text.AddComponent<tk2dTextMesh>().text = "Goals:";
			GameObject timer = new GameObject("Timer");
			timer.transform.parent = go.transform;
			timer.AddComponent<TimeManager>();
			go.AddComponent<GoalContainer>();
			go.AddComponent<GoalLoader>().goalFile = goalFile;
		});
	}

	// Waypoints are children of the PathManager; links and attached objects are set before Awake.
	public static WayPoint WayPoint(PathManager paths, string name, Vector3 position, WayPoint[] links, params GameObject[] attached) {
		return Object(name, position, paths.transform, go => {
			WayPoint wp = go.AddComponent<WayPoint>();
			wp.wayPoints = links ?? new WayPoint[0];
			wp.gameObjects = attached;
		}).GetComponent<WayPoint>();
	}

	public static GameObject Building(string name, Vector3 position) {
		return Object(name, position, GameObject.Find("Game").transform, go => {
			Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
			go.AddComponent<Hint>();
			go.AddComponent<Building>();
			go.AddComponent<Living>();
		});
	}

	public static AIBehaviour Unit(string name, Vector3 position, ResourceManager.Types type) {
		return Object(name, position, GameObject.Find("Game").transform, go => {
			Sprite<tk2dAnimatedSprite>(go, "blank").anim = UnitClips;
			go.AddComponent<AIBehaviour>().Type = type;
		}).GetComponent<AIBehaviour>();
	}

	// A clickable resource: a job on it costs `uses` and yields `gives`.
	public static Resource Pile(string name, Vector3 position, float workTime, object[] uses, object[] gives) {
		return Pile(name, position, workTime, res => {
			for (int i = 0; i < uses.Length; i += 2) res.resourceUses[(ResourceManager.Types)uses[i]] = (int)uses[i + 1];
			for (int i = 0; i < gives.Length; i += 2) res.resourceGive[(ResourceManager.Types)gives[i]] = (int)gives[i + 1];
		});
	}

	// The same, with costs and yields read from a section of an ini file (Resource.DataFile).
	public static Resource Pile(string name, Vector3 position, float workTime, TextAsset dataFile, string section) {
		return Pile(name, position, workTime, res => { res.DataFile = dataFile; res.section = section; });
	}

	static Resource Pile(string name, Vector3 position, float workTime, Action<Resource> init) {
		return Object(name, position, GameObject.Find("Game").transform, go => {
			Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
			go.AddComponent<Hint>().DefaultType = Hint.HintType.TYPE_RESOURCE;
			go.AddComponent<MasterObject>().workTime = workTime;
			init(go.AddComponent<Resource>());
		}).GetComponent<Resource>();
	}

	public static Vector3 ScreenPoint(GameObject go) {
		return UnityEngine.Camera.main.WorldToScreenPoint(go.transform.position);
	}

	// A player's click: the mouse moves over the object, the button goes down and up.
	public static void Click(GameObject go, int button) {
		EngineHost.SetMouse(ScreenPoint(go));
		EngineHost.Step();
		EngineHost.SetMouseButton(button, true);
		EngineHost.Step();
		EngineHost.SetMouseButton(button, false);
		EngineHost.Step();
	}

	public static void Seconds(float seconds) {
		EngineHost.Step((int)(seconds * 60), 1f / 60f);
	}
}
