/*
 * Scene-level tests of building behaviour, each starting with Level to load scene level_3 with a
 * max-level table, a home waypoint and some workers, then adding the object under test through
 * Building or Obj. Time is driven with LevelKit.Seconds or EngineHost.Step before the tests assert
 * on components, child objects, resource counts and EngineHost.Errors. The static fields paths and
 * home are written by Level and read by Building and the later tests, so Level must run first in
 * every test. Buildings take their costs from the Ini text asset, picked by the section set on
 * their Resource component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildingTests {
	/// <summary>
	/// Four sections of resource uses: mill costs 2 wood and a worker, mill_level_3 raises the wood
	/// to 3, spot takes 2 wood and 2 workers, spot_mill uses 7 wood; the tests later expect 3 wood
	/// after one mill upgrade and 7 on a building built by a spot.
	/// </summary>
	static readonly TextAsset Ini = new TextAsset("[mill]\nuses=WOOD:2,WORKER:1\n[mill_level_3]\nuses=WOOD:3,WORKER:1\n[spot]\nuses=WOOD:2,WORKER:2\n[spot_mill]\nuses=WOOD:7\n");
	static ResourceManager.Types W = ResourceManager.Types.WORKER, Wood = ResourceManager.Types.WOOD, War = ResourceManager.Types.WARRIOR;
	/// <summary>
	/// Shared between tests through Level: the scene's path manager, and the home waypoint that
	/// every later waypoint links to.
	/// </summary>
	static PathManager paths;
	static WayPoint home;

	// Home with `workers` workers, in scene level_3 (for the max-level table), with the upgrade sprites.
	static void Level(int workers, string maxLevels) {
		LevelKit.Start();
		// The table is registered before LoadScene, so it already exists when the scene is loaded.
		EngineHost.RegisterAsset("Levels/building_max_level", new TextAsset(maxLevels));
		EngineHost.LoadScene("level_3");
		paths = LevelKit.Managers();
		// The array is copied, grown by the two upgrade sprite names and assigned back, since an
		// array cannot grow in place; SpriteName later reads these same definitions.
		var defs = new List<tk2dSpriteDefinition>(LevelKit.Sprites.spriteDefinitions);
		defs.Add(new tk2dSpriteDefinition { name = "up_1" });
		defs.Add(new tk2dSpriteDefinition { name = "up_1_bw" });
		LevelKit.Sprites.spriteDefinitions = defs.ToArray();
		home = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, LevelKit.Building("LivingMain", new Vector3(-300, -200, 0)));
		// Workers stand 30 units apart right of the home waypoint: with 2 workers, at x -250 and
		// -220.
		for (int i = 0; i < workers; i++) LevelKit.Unit("Worker" + i, new Vector3(-250 + 30 * i, -150, 0), W);
	}

	static tk2dSprite Spr(GameObject go) { return LevelKit.Sprite<tk2dSprite>(go, "blank"); }

	/// <summary>
	/// The offset is added to the parent's world position, so it is in world units whatever the
	/// parent's scale.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 offset, bool sprite) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.position = parent.transform.position + offset;
		if (sprite) Spr(go);
		return go;
	}

	// A clickable building, its Resource from `section` of the ini, with an "upgrade" sprite, level_1..4 and 3 slots.
	static GameObject Make(GameObject go, string section, Action<GameObject> init) {
		Spr(go);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Hint>().Header = "ui.mill";
		go.AddComponent<MasterObject>().workTime = 1;
		Resource r = go.AddComponent<Resource>();
		// Make is also called with a null section, for the spot's building prefab.
		r.DataFile = Ini; r.section = section; r.param = "mill";
		Child(go, "upgrade", new Vector3(0, 60, 0), true);
		// level_1 to level_4 have no sprite; the upgrade test checks their active flags to see the
		// current level.
		for (int i = 1; i <= 4; i++) Child(go, "level_" + i, Vector3.zero, false);
		for (int i = 0; i < 3; i++) {
			GameObject slot = Child(go, "slot" + i, new Vector3(-60 + 60 * i, -60, 0), true);
			slot.AddComponent<BoxCollider>();
			slot.AddComponent<ClipSlot>();
		}
		// init runs after every component and child is in place, so what it adds finds the whole
		// building.
		init(go);
		return go;
	}

	// The building on a waypoint joined to the home's.
	static GameObject Building(string section, Action<GameObject> init) {
		// The building goes under the scene's Game object; its waypoint links only to home, and
		// OpenPaths is called after that link is made.
		GameObject b = LevelKit.Object("Mill", new Vector3(300, 150, 0), GameObject.Find("Game").transform, go => Make(go, section, init));
		LevelKit.WayPoint(paths, "wp_mill", new Vector3(300, 100, 0), new WayPoint[] { home }, b);
		LevelKit.OpenPaths(paths);
		LevelKit.Seconds(1);
		return b;
	}

	static ClipSlot Slot(GameObject b, int i) { return b.transform.FindChild("slot" + i).GetComponent<ClipSlot>(); }
	/// <summary>
	/// spriteId indexes the same definition array that Level extended with up_1 and up_1_bw.
	/// </summary>
	static string SpriteName(GameObject go) { return LevelKit.Sprites.spriteDefinitions[go.GetComponent<tk2dSprite>().spriteId].name; }

	[Fact]
	public void UpgradeRaisesTheLevelUpToTheCap() {
		// The table caps level_3 at 3, so two upgrades reach the cap from level 1.
		Level(1, "level_3=3");
		GameObject b = Building("mill", go => { go.AddComponent<UnitContainer>(); go.AddComponent<Upgrade>(); });
		Upgrade up = b.GetComponent<Upgrade>();
		GameObject sprite = b.transform.FindChild("upgrade").gameObject;
		Assert.Equal(3, up.maxLevel);
		// With no wood the upgrade sprite shows its _bw name; 10 wood is enough to switch it to
		// up_1.
		Assert.Equal("up_1_bw", SpriteName(sprite));
		ResourceManager.GetInstance().AddResource(Wood, 10);
		Assert.Equal("up_1", SpriteName(sprite));

		LevelKit.Click(b, 0);
		// Six seconds covers the upgrade's work; level 2 opens a second container slot and raises
		// the mill's wood use to 3.
		LevelKit.Seconds(6);
		Assert.Equal(2, up.GetCurrentLevel());
		Assert.Equal(2, b.GetComponent<UnitContainer>().slots);
		Assert.Equal(ClipSlot.STATE.available, Slot(b, 1).state);
		Assert.Equal(3, b.GetComponent<Resource>().resourceUses[Wood]);
		Assert.False(b.transform.FindChild("level_1").gameObject.active);
		Assert.True(b.transform.FindChild("level_2").gameObject.active);
		Assert.Equal("ui.mill (2)", b.GetComponent<Hint>().Header);

		LevelKit.Click(b, 0);
		LevelKit.Seconds(6);
		Assert.Equal(3, up.GetCurrentLevel());
		// At the cap the building is locked and both the upgrade sprite and the Resource turn off.
		Assert.True(b.GetComponent<MasterObject>().locked);
		Assert.False(sprite.active || b.GetComponent<Resource>().enabled);
		// Wood: 10 added, 2 paid for the first upgrade and 3 for the second leaves 5.
		Assert.Equal(5, Scene.Count(Wood));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SpotBuildsItsBuildingAndKeepsAWorker() {
		// Two workers because the spot's entry uses 2: one ends up kept in the built building, the
		// other is left free.
		Level(2, "");
		GameObject prefab = Make(EngineHost.Prefab("Mill"), null, go => { go.AddComponent<UnitContainer>(); go.AddComponent<Upgrade>(); });
		// mirror gives the built copy a negative x scale; maxLevel and position pass on to it.
		GameObject s = Building("spot", go => { Spot sp = go.AddComponent<Spot>(); sp.building = prefab; sp.mirror = true; sp.maxLevel = 3; sp.position = new Vector3(320, 160, 0); });
		// Exactly the spot's 2-wood cost.
		ResourceManager.GetInstance().AddResource(Wood, 2);
		LevelKit.Click(s, 0);
		LevelKit.Seconds(6);
		GameObject built = s.GetComponent<Spot>().builded;
		Assert.Equal(new Vector3(320, 160, 0), built.transform.position);
		Assert.True(built.GetComponent<tk2dSprite>().scale.x < 0);
		Assert.Equal(7, built.GetComponent<Resource>().resourceUses[Wood]);
		Assert.Equal(3, built.GetComponent<Upgrade>().maxLevel);
		UnitContainer uc = built.GetComponent<UnitContainer>();
		// Either worker may have become the autoUnit, so the other one is found by name.
		AIBehaviour other = GameObject.Find(uc.autoUnit.name == "Worker0" ? "Worker1" : "Worker0").GetComponent<AIBehaviour>();
		Assert.False(uc.autoUnit.active);
		Assert.Equal(uc.autoUnit, Slot(built, 0).unit);
		// One worker is kept inactive in slot 0, leaving one of the two counted.
		Assert.Equal(1, Scene.Count(W));
		Assert.True(uc.enabled);
		Assert.Equal(built, other.registeredBuilding);
		Assert.Equal(AIBehaviour.States.STATE_FREE, other.State);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SlotTakesAWorkerAndTheTransformerFreesIt() {
		Level(2, "");
		// The Warrior prefab needs an animated sprite and a WARRIOR AIBehaviour for the
		// Transformer to field it while the worker waits.
		GameObject warrior = EngineHost.Prefab("Warrior");
		LevelKit.Sprite<tk2dAnimatedSprite>(warrior, "blank").anim = LevelKit.UnitClips;
		warrior.AddComponent<AIBehaviour>().Type = War;
		GameObject b = Building("mill", go => {
			go.AddComponent<Transformer>().transformPrefab = warrior;
			ResourceEmitter e = go.AddComponent<ResourceEmitter>(); e.Type = Wood; e.Count = 2; e.period = 1;
		});
		Transformer t = b.GetComponent<Transformer>();
		LevelKit.Click(Slot(b, 0).gameObject, 0);
		// The worker was sent by the slot click and comes back, so the slot stays available and
		// both workers still count.
		LevelKit.Click(b, 1); // cancelled: the worker comes back
		Assert.Equal(ClipSlot.STATE.available, Slot(b, 0).state);
		Assert.Equal(2, Scene.Count(W));
		LevelKit.Seconds(3);

		LevelKit.Click(Slot(b, 0).gameObject, 0);
		// The worker leaves the count as soon as it is sent; the slot waits until it arrives.
		Assert.Equal(1, Scene.Count(W));
		Assert.Equal(ClipSlot.STATE.waiting, Slot(b, 0).state);
		LevelKit.Seconds(6);
		GameObject worker = Slot(b, 0).unit;
		Assert.False(worker.active);
		Assert.Equal(ClipSlot.STATE.unavailable, Slot(b, 0).state);
		// The arrived worker sits inactive in the transformer's pool while one warrior stands in
		// for it; the single counted worker is the other one.
		Assert.Equal(new List<GameObject> { worker }, t.unitPool);
		Assert.Equal(1, Scene.Count(W));
		Assert.Equal(1, Scene.Count(War));
		int wood = Scene.Count(Wood);
		LevelKit.Seconds(1);
		// With the slot filled, the emitter adds its Count of 2 wood every 1-second period.
		Assert.Equal(wood + 2, Scene.Count(Wood));

		// A click on the filled slot reverses the exchange: the worker returns active and free,
		// the pool empties and the warrior is gone.
		LevelKit.Click(Slot(b, 0).gameObject, 0);
		LevelKit.Seconds(6);
		Assert.True(worker.active);
		Assert.Equal(AIBehaviour.States.STATE_FREE, worker.GetComponent<AIBehaviour>().State);
		Assert.Equal(ClipSlot.STATE.available, Slot(b, 0).state);
		Assert.Empty(t.unitPool);
		Assert.Equal(2, Scene.Count(W));
		Assert.Equal(0, Scene.Count(War));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FireBlocksTheBuildingUntilPutOut() {
		Level(1, "");
		// The emitter gives one wood per 1-second period, but only while no fire burns.
		GameObject b = Building("mill", go => { go.AddComponent<Building>(); PermanentResourceEmitter e = go.AddComponent<PermanentResourceEmitter>(); e.Type = Wood; e.period = 1; });
		GameObject fire = LevelKit.Object("Fire", b.transform.position, b.transform, go => go.AddComponent<Fire>());
		WayPoint wp = PathManager.GetInstance().FindGameObjectWayPoint(b);
		// Waits 3 seconds, then expects building availability, the emitter, the upgrade renderer
		// and the collider to be the opposite of on, and the fire to be on the building's waypoint
		// only while burning.
		Action<bool, int> burning = (on, wood) => {
			LevelKit.Seconds(3);
			Assert.Equal(!on, b.GetComponent<Building>().available);
			Assert.Equal(!on, b.GetComponent<PermanentResourceEmitter>().enabled);
			Assert.Equal(!on, b.transform.FindChild("upgrade").renderer.enabled);
			Assert.Equal(!on, b.collider.enabled);
			Assert.Equal(on, wp.GetGameObjects().Contains(fire));
			Assert.Equal(wood, Scene.Count(Wood));
		};
		// While burning nothing is emitted, so wood stays at 0.
		burning(true, 0);
		UnityEngine.Object.Destroy(fire);
		// Once the fire is destroyed, 3 seconds at one wood a period give 3 wood.
		burning(false, 3);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BurningHomeKeepsItsWorkersFromJobs() {
		Level(1, "");
		// The pile has an empty init, so it is a bare clickable mill.
		GameObject pile = Building("mill", go => { }), main = GameObject.Find("LivingMain");
		LevelKit.Object("Fire", main.transform.position, main.transform, go => go.AddComponent<Fire>());
		LevelKit.Seconds(1);
		// A fire on the home disables its collider; a click on the pile then is expected to create
		// no task.
		Assert.False(main.collider.enabled);
		LevelKit.Click(pile, 0);
		Assert.False(TaskManager.GetInstance().HaveTaskOnTarget(pile));
		Assert.Empty(EngineHost.Errors);
	}

	static GameObject[] A(params GameObject[] a) { return a; }
	static GameObject Obj(string name, Action<GameObject> init) { return LevelKit.Object(name, Vector3.zero, null, init); }
	/// <summary>
	/// A restoreable MasterObject with a 2-second restore time, plus a FishAnimations child whose
	/// active flag Shown reads.
	/// </summary>
	static GameObject Fish(string name) {
		return Obj(name, go => { MasterObject mo = go.AddComponent<MasterObject>(); mo.restoreable = true; mo.restoreTime = 2; go.AddComponent<Fish>(); Child(go, "FishAnimations", Vector3.zero, false); });
	}
	static bool Shown(GameObject fish) { return fish.transform.FindChild("FishAnimations").gameObject.active; }

	[Fact]
	public void ActivatorsCompleteTheirTargetsWhenTheirObjectsAreGone() {
		Level(0, "");
		// gone is destroyed and off deactivated to set off a1's and a2's targets; back starts
		// inactive with renderer and collider off, so ActivateOnDisable's effect shows.
		GameObject gone = new GameObject("gone"), off = new GameObject("off"), back = new GameObject("back"), f1 = Fish("f1"), f2 = Fish("f2"), f3 = Fish("f3");
		Spr(back).renderer.enabled = false;
		back.AddComponent<BoxCollider>().enabled = false;
		back.active = false;
		Obj("a1", go => { go.AddComponent<MultiplyActivator>().gameObjects = A(gone); go.AddComponent<MOActivator>().targets = A(f1); });
		Obj("a2", go => { go.AddComponent<MultiplyActivatorDisabled>().gameObjects = A(off); go.AddComponent<MOActivator>().targets = A(f2); });
		off.AddComponent<ActivateOnDisable>().activateList = A(back);
		GameObject red = LevelKit.Object("red", new Vector3(-300, 0, 0), null, go => {
			Spr(go);
			Child(go, "explode", Vector3.zero, true);
			go.AddComponent<RedLight>().target = f3;
			go.AddComponent<MOActivator>().targets = A(f3);
		});
		LevelKit.Seconds(1.5f);
		Assert.True(Shown(f1) && Shown(f2) && Shown(f3));
		UnityEngine.Object.Destroy(gone);
		off.active = false;
		// Deactivating off brings back up in the same frame, with renderer and collider on.
		Assert.True(back.active && back.renderer.enabled && back.collider.enabled);
		LevelKit.Seconds(2);
		// Within 2 seconds all three fish are hidden, red has moved from x -300 to within a unit
		// of f3 at the origin, and its explode child shows.
		Assert.False(Shown(f1) || Shown(f2) || Shown(f3));
		Assert.True(Vector3.Distance(Vector3.zero, red.transform.position) < 1);
		Assert.True(red.transform.FindChild("explode").gameObject.active);
		// Five more seconds pass the 2-second restore time: f1 and f2 reappear and red is gone.
		LevelKit.Seconds(5);
		Assert.True(Shown(f1) && Shown(f2));
		Assert.Null(GameObject.Find("red"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TowerFallsAndIsRepairedAndTheOctopusOpensItsWay() {
		Level(0, "");
		GameObject ruin = EngineHost.Prefab("Ruin");
		Spr(ruin);
		ruin.AddComponent<DestroyedByTower>();
		GameObject tower = LevelKit.Object("Tower", new Vector3(100, 0, 0), null, go => { Spr(go); go.AddComponent<Building>(); go.AddComponent<TowerTarget>().destroyPrefab = ruin; });
		TowerTarget t = tower.GetComponent<TowerTarget>();
		t.SendMessage("OnUpgradeStart");
		// A hit of 20 during an upgrade leaves the tower standing; after OnUpgrade with 2 the same
		// hit brings it down.
		t.Hit(20);
		Assert.True(tower.active);
		t.SendMessage("OnUpgrade", 2);
		t.Hit(20);
		Assert.False(tower.active);
		DestroyedByTower r = GameObject.FindObjectOfType(typeof(DestroyedByTower)) as DestroyedByTower;
		// Completing the ruin's action brings the tower back at its old position with health 10
		// and removes the ruin.
		r.SendMessage("OnActionComplete");
		LevelKit.Seconds(0.1f);
		Assert.True(tower.active);
		Assert.Equal(new Vector3(100, 0, 0), tower.transform.position);
		Assert.Equal(10, t.health);
		Assert.Null(GameObject.FindObjectOfType(typeof(DestroyedByTower)));

		GameObject o = Obj("Octopus", go => {
			tk2dSpriteAnimation anim = go.AddComponent<tk2dSpriteAnimation>();
			// The bridge clip plays once at 10 fps over the first unit clip's frames.
			anim.clips = new tk2dSpriteAnimationClip[] { new tk2dSpriteAnimationClip { name = "bridge", fps = 10, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
				frames = LevelKit.UnitClips.clips[0].frames } };
			LevelKit.Sprite<tk2dAnimatedSprite>(go, "blank").anim = anim;
			go.AddComponent<OctopusLevel_5>();
		});
		WayPoint wp = LevelKit.WayPoint(paths, "wp_o", new Vector3(0, 50, 0), new WayPoint[] { home }, o);
		// wp_far links only through the octopus's waypoint, so the worker placed near it is cut
		// off and not counted at first.
		LevelKit.WayPoint(paths, "wp_far", new Vector3(300, 50, 0), new WayPoint[] { wp });
		LevelKit.OpenPaths(paths);
		LevelKit.Unit("CutOff", new Vector3(300, 60, 0), W);
		LevelKit.Seconds(0.5f);
		Assert.Equal(0, Scene.Count(W));
		// After OnTaskComplete the octopus stays on its waypoint at first and leaves it within a
		// second.
		o.SendMessage("OnTaskComplete");
		Assert.True(wp.HasGameObject(o));
		LevelKit.Seconds(1);
		Assert.False(wp.HasGameObject(o));
		Assert.Equal(1, Scene.Count(W)); // the worker cut off behind the octopus starts once the bridge is open
		Assert.Empty(EngineHost.Errors);
	}
}
