/*
 * Checks the level map, the scene loader, and the comics and credits scenes, each on a fresh
 * engine. Start wipes saved data, registers the level order, appends three map sprites and
 * registers camera-only scenes for comics_1, level_2 and main_menu. MapScene builds the
 * select_level map from Clickable objects, which are sprites with colliders so clicks can hit
 * them. Shows compares a sprite's current id with the id of a named sprite.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SceneMapTests {
	// A new engine with the level order, the map's point art and empty scenes to load.
	static void Start() {
		// Clears saved data from earlier facts, so no level starts out passed.
		if (Scene.Home != null) DataStorage.RemoveStorageFolder();
		LevelKit.Start();
		// The lines after the # line list level_1 to level_3 in play order.
		EngineHost.RegisterAsset("Levels/order", new TextAsset("# the order\nlevel_1\nlevel_2\nlevel_3\n"));
		tk2dSpriteDefinition[] sprites = LevelKit.Sprites.spriteDefinitions;
		Array.Resize(ref sprites, sprites.Length + 3);
		string[] names = { "green_point", "red_point", "unpassed_level" };
		// The new definitions borrow the first sprite's bounds so they have a size.
		for (int i = 0; i < 3; i++) sprites[sprites.Length - 3 + i] = new tk2dSpriteDefinition { name = names[i], boundsData = sprites[0].boundsData };
		// Array.Resize makes a new array, so the result has to be assigned back to the collection.
		LevelKit.Sprites.spriteDefinitions = sprites;
		foreach (string scene in new string[] { "comics_1", "level_2", "main_menu" }) EngineHost.RegisterScene(scene, () => LevelKit.Camera());
	}

	static GameObject Clickable(string name, Vector3 position, Transform parent) {
		return LevelKit.Object(name, position, parent, go => {
			LevelKit.Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
		});
	}

	// The map: points 01..03 under the controller, its flag, a marker shown once level_1 is passed, and the play button.
	static void MapScene() {
		LevelKit.Camera();
		GameObject map = LevelKit.Object("Map", Vector3.zero, null, go => {
			// Points 01, 02 and 03 sit at x -200, 0 and 200.
			for (int i = 1; i <= 3; i++) Clickable("0" + i, new Vector3(i * 200 - 400, 0, 0), go.transform);
			new GameObject("_FlagMarker").transform.parent = go.transform;
			go.AddComponent<MapController>();
		});
		Clickable("Marker", new Vector3(0, 200, 0), null).AddComponent<MapMarker>().enableIfPassed = "level_1";
		ButtonBehaviour play = Clickable("Play", new Vector3(0, -300, 0), null).AddComponent<ButtonBehaviour>();
		play.target = map;
		// Clicking Play sends LoadCurrentLevel to the map object.
		play.message = "LoadCurrentLevel";
	}

	static bool Shows(GameObject go, string sprite) {
		tk2dSprite s = go.GetComponent<tk2dSprite>();
		return s.spriteId == s.GetSpriteIdByName(sprite);
	}

	/// <summary>
	/// With level_1 passed with Gold, 01 shows red_point, 02 shows green_point and is selected, and
	/// 03 is unpassed and inactive. Picking 01 and pressing Play loads comics_1.
	/// </summary>
	[Fact]
	public void MapOpensThePointsAfterAPassedLevelAndLoadsTheSelectedOne() {
		Start();
		DataStorage data = DataStorage.GetInstance();
		data.AddProfile("player");
		data.ChooseProfile("player");
		data.SetBool("level_1_passed", true);
		TimeManager.SetAwardForLevel("level_1", "Gold");
		EngineHost.RegisterScene("select_level", MapScene);
		Preloader.GetInstance().LoadLevel("select_level");
		LevelKit.Seconds(3);

		Assert.Equal("select_level", Application.loadedLevelName);
		MapController map = GameObject.Find("Map").GetComponent<MapController>();
		GameObject first = GameObject.Find("01"), second = GameObject.Find("02"), third = map.transform.FindChild("03").gameObject;
		Assert.True(Shows(first, "red_point") && first.GetComponent<MapPoint>() != null);
		Assert.True(Shows(second, "green_point") && second.GetComponent<MapPoint>() != null);
		Assert.True(Shows(third, "unpassed_level") && !third.active);
		Assert.Single(Object.FindObjectsOfType(typeof(LineRenderer)));
		Assert.Equal(2, map.currentlySelected);
		// The selection is also saved as map_select_idx.
		Assert.Equal(2, DataStorage.GetInstance().GetInt("map_select_idx", 0));
		Assert.Equal(second.transform.position.x, map.transform.FindChild("_FlagMarker").position.x);
		GameObject marker = GameObject.Find("Marker");
		// An enabled marker records Marker_mapmarker in storage.
		Assert.True(marker.active && DataStorage.GetInstance().GetBool("Marker_mapmarker", false));

		LevelKit.Click(first, 0);
		Assert.Equal(1, map.currentlySelected);
		LevelKit.Click(GameObject.Find("Play"), 0);
		LevelKit.Seconds(3);
		Assert.Equal("comics_1", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
		// Removes the folder that holds the player profile made above.
		DataStorage.RemoveStorageFolder();
	}

	[Fact]
	public void LoaderIgnoresALoadDuringALoadAndLoadsWithOrWithoutABundle() {
		Start();
		Preloader loader = Preloader.GetInstance();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// The load still finishes from a time scale of 0 and leaves it at 1.
		Time.timeScale = 0;
		loader.LoadLevel("main_menu");
		// Issued while main_menu is still loading, so main_menu is what ends up loaded. The
		// captured console must contain ERR_File_not_exists.
		loader.LoadLevel("level_2");
		LevelKit.Seconds(4);
		Console.SetOut(console);
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("ERR_File_not_exists", log.ToString());
		// The loader's first child is inactive once loading has ended.
		Assert.False(loader.transform.GetChild(0).gameObject.active);

		// An empty file at the bundle path and a registered Bundles/level_2 asset make level_2
		// load with the kit's sprites as preloadedCollection. SpriteFromBundle then sets the
		// tree's sprite to gold.
		string bundle = loader.GetBundlePath("level_2");
		Directory.CreateDirectory(Path.GetDirectoryName(bundle));
		File.WriteAllText(bundle, "");
		EngineHost.RegisterAsset("Bundles/level_2", LevelKit.Sprites);
		EngineHost.RegisterScene("level_2", () => {
			LevelKit.Camera();
			LevelKit.Object("Tree", Vector3.zero, null, go => {
				go.AddComponent<tk2dSprite>();
				go.AddComponent<SpriteFromBundle>().spriteName = "gold";
			});
		});
		loader.LoadLevel("level_2");
		LevelKit.Seconds(4);
		// Deletes the file before the asserts, so a failing assert cannot leave it behind.
		File.Delete(bundle);
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.Same(LevelKit.Sprites, loader.preloadedCollection);
		Assert.True(Shows(GameObject.Find("Tree"), "gold"));
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// Each SkipScene shows the next panel, and on the last panel it loads nextScene. Credits at
	/// speed 100 still leave level_2 loaded after 0.5 s and reach main_menu within 4 more seconds.
	/// A mouse press sends credits straight to their nextScene.
	/// </summary>
	[Fact]
	public void ComicsSkipToTheNextSceneAndCreditsEndInTheirNextScene() {
		Start();
		GameObject comics = LevelKit.Object("Comics", Vector3.zero, null, go => {
			for (int i = 0; i < 2; i++) {
				GameObject panel = LevelKit.Object("Panel" + i, Vector3.zero, go.transform, p => LevelKit.Sprite<tk2dSprite>(p, "blank"));
				new GameObject("Caption").AddComponent<tk2dTextMesh>().transform.parent = panel.transform;
			}
			go.AddComponent<ComicsPlayer>().nextScene = "level_2";
		});
		EngineHost.Step();
		GameObject first = comics.transform.FindChild("Panel0").gameObject, second = comics.transform.FindChild("Panel1").gameObject;
		// After one step only the first panel is active.
		Assert.True(first.active && !second.active);
		comics.SendMessage("SkipScene");
		EngineHost.Step();
		Assert.True(second.active);
		comics.SendMessage("SkipScene");
		LevelKit.Seconds(4);
		Assert.Equal("level_2", Application.loadedLevelName);

		LevelKit.Object("Credits", Vector3.zero, null, go => go.AddComponent<Credits>().speed = 100);
		LevelKit.Seconds(0.5f);
		Assert.Equal("level_2", Application.loadedLevelName);
		LevelKit.Seconds(4);
		Assert.Equal("main_menu", Application.loadedLevelName);

		LevelKit.Object("Credits", Vector3.zero, null, go => go.AddComponent<Credits>().nextScene = "comics_1");
		EngineHost.SetMouseButton(0, true);
		LevelKit.Seconds(4);
		Assert.Equal("comics_1", Application.loadedLevelName);
		Assert.Empty(EngineHost.Errors);
	}
}
