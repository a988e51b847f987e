/*
 * Drives the hint popup on a fresh engine. Each fact builds a wood pile with Pile, then either
 * moves the mouse or calls Hint.ShowPopup directly, lets simulated time pass with
 * LevelKit.Seconds, and reads the popup that Popup finds. Texts returns the popup's text meshes in
 * child order. The static paths field carries the PathManager from the scene Pile creates, so Pile
 * must run before paths is read. The facts cover the hover delay and highlight, the blocks each
 * hint type builds, the layout inside the frame, keeping the popup on screen, a refused task's
 * shortfall, and the merchant flag under the resource cast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HintTests {
	/// <summary>
	/// Every Pile call sets this. Only the refused-task fact reads it, to lay waypoints in the same
	/// scene as the pile.
	/// </summary>
	static PathManager paths;

	static Resource Pile() {
		paths = Scene.New();
		// The header key "wood" resolves to "Wood pile", and the uses and gives labels resolve to
		// "Needs" and "Gives". Keys missing from this table, such as ui.hint.building.*, are
		// expected raw in later assertions.
		EngineHost.RegisterAsset("Localization/en", new TextAsset("wood=Wood pile\nui.hint.uses=Needs\nui.hint.give=Gives\nmsg=Hello"));
		// The pile needs one worker and two wood and yields three wood. The hint blocks later
		// print these as 1, 2 and 3.
		Resource pile = LevelKit.Pile("Wood", new Vector3(300, 150, 0), 2f,
			new object[] { ResourceManager.Types.WORKER, 1, ResourceManager.Types.WOOD, 2 }, new object[] { ResourceManager.Types.WOOD, 3 });
		pile.GetComponent<Hint>().Header = "wood";
		// Brightness starts at clear, so both the hover highlight and the return to clear can be
		// seen.
		pile.renderer.sharedMaterial.SetColor("_Brightness", Color.clear);
		// One worker in stock meets the worker need, which leaves only wood short.
		ResourceManager.GetInstance().AddResource(ResourceManager.Types.WORKER, 1);
		LevelKit.Seconds(0.1f);
		return pile;
	}

	static PopupHint Popup() {
		// Null when no popup exists, which is how the facts tell that a hint was hidden.
		return Object.FindObjectOfType(typeof(PopupHint)) as PopupHint;
	}

	static List<string> Texts(Transform t) {
		List<string> texts = new List<string>();
		// The order follows GetComponentsInChildren, so the expected lists below also fix the
		// order of the blocks.
		foreach (tk2dTextMesh m in t.GetComponentsInChildren<tk2dTextMesh>()) texts.Add(m.text);
		return texts;
	}

	/// <summary>
	/// After 0.1 s of hover only the highlight appears. By 0.3 s the popup is up, and moving the
	/// mouse away hides it again.
	/// </summary>
	[Fact]
	public void HoverShowsTheResourceHintWithItsBlocksAndLeavingHidesIt() {
		Resource pile = Pile();
		EngineHost.SetMouse(LevelKit.ScreenPoint(pile.gameObject));
		LevelKit.Seconds(0.1f);
		Assert.Null(Popup());
		// The highlight comes first: every channel is already 0.2 while Popup() is still null.
		Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 0.2f), pile.renderer.sharedMaterial.GetColor("_Brightness"));
		LevelKit.Seconds(0.2f);
		PopupHint popup = Popup();
		Assert.NotNull(popup);
		Assert.Equal(new List<string> { "Wood pile", "Needs", "1", "2", "Gives", "3" }, Texts(popup.transform));
		HintIcon[] icons = popup.GetComponentsInChildren<HintIcon>();
		Assert.Equal(2, icons.Length);
		HintIcon wood = System.Array.Find(icons, i => i.type == ResourceManager.Types.WOOD);
		// The wood count is red while two are needed and none are held. It turns green right after
		// AddResource, with no time step, so the icon follows the stock at once.
		Assert.Equal(Color.red, wood.GetComponentInChildren<tk2dTextMesh>().color);
		ResourceManager.GetInstance().AddResource(ResourceManager.Types.WOOD, 2);
		Assert.Equal(Color.green, wood.GetComponentInChildren<tk2dTextMesh>().color);
		// Stacked top down inside the frame, each block centred on the popup.
		float x = popup.transform.position.x, y = popup.transform.position.y;
		// Children 0, 1 and 2 are taken as the header, uses and gives blocks.
		Bounds head = Boundaries.GetBounds(popup.transform.GetChild(0).gameObject), uses = Boundaries.GetBounds(popup.transform.GetChild(1).gameObject), gives = Boundaries.GetBounds(popup.transform.GetChild(2).gameObject);
		// Each block lies below the one before it, and all of them stay meshBorderHeight inside
		// the frame's top and bottom, with 0.01 slack for float error.
		Assert.True(head.max.y <= y + popup.meshHeight - popup.meshBorderHeight + 0.01f && head.min.y >= uses.max.y && uses.min.y >= gives.max.y && gives.min.y >= y + popup.meshBorderHeight - 0.01f);
		Assert.Equal(x, uses.center.x, 2);
		// sx is the widest block rounded up to a whole unit. For example, widths 40.2, 55.1 and 30
		// give 56.
		Assert.Equal(popup.sx, (int)System.Math.Ceiling(System.Math.Max(head.size.x, System.Math.Max(uses.size.x, gives.size.x))));
		// Fixes the frame mesh's vertex count, so any change in how the frame is built shows up
		// here.
		Assert.Equal(36, popup.GetComponent<MeshFilter>().sharedMesh.vertices.Length);

		// The origin is well away from the pile at (300, 150). Within 0.3 s the popup is gone and
		// brightness is back to clear.
		EngineHost.SetMouse(Vector3.zero);
		LevelKit.Seconds(0.3f);
		Assert.Null(Popup());
		Assert.Equal(Color.clear, pile.renderer.sharedMaterial.GetColor("_Brightness"));
		Assert.Empty(EngineHost.Errors);
	}

	// TaskManager's refusal shows the shortfall; the task added on the next click removes the popup at once.
	[Fact]
	public void RefusedTaskShowsTheShortfallAndAnAddedTaskRemovesThePopup() {
		Resource pile = Pile();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		LevelKit.WayPoint(paths, "wp_wood", new Vector3(300, 100, 0), new WayPoint[] { a }, pile.gameObject);
		LevelKit.OpenPaths(paths);
		LevelKit.Seconds(0.1f);
		// The click comes with one worker and no wood, so the task is refused.
		LevelKit.Click(pile.gameObject, 0);
		PopupHint popup = Popup();
		// The shortfall popup shows the untranslated key, an empty line and the missing wood as a
		// negative: 0 held minus 2 needed gives -2. It has no icons.
		Assert.Equal(new List<string> { "message.error.noresources", "", "-2" }, Texts(popup.transform));
		Assert.Empty(popup.GetComponentsInChildren<HintIcon>());

		ResourceManager.GetInstance().AddResource(ResourceManager.Types.WOOD, 2);
		// With two wood now held, holding button 0 for one step clicks the pile again. The task is
		// accepted and the popup is gone within that same step.
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		Assert.True(TaskManager.GetInstance().HaveTaskOnTarget(pile.gameObject));
		Assert.Null(Popup());
		// The reserved wood rises from the pile as an icon with its count (units are left out), then goes.
		GameObject icon = GameObject.Find("ResourceIcon(Clone)");
		Assert.Equal("2", icon.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.Equal(LevelKit.Sprites.GetSpriteIdByName("wood_icon"), icon.GetComponent<tk2dSprite>().spriteId);
		LevelKit.Seconds(0.6f);
		// After 0.6 s the icon is more than 20 units above the pile's top. One second later it has
		// been destroyed, so the Unity null check on the old reference holds.
		Assert.True(icon.transform.position.y > Boundaries.GetBounds(pile.gameObject).max.y + 20);
		LevelKit.Seconds(1f);
		Assert.True(icon == null && GameObject.Find("ResourceIcon(Clone)") == null);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// Adds T to a new object named "off" that is inactive. init sets T up, and the object is still
	/// inactive when it is returned.
	/// </summary>
	static GameObject Off<T>(System.Action<T> init) where T : Component {
		GameObject go = new GameObject("off");
		go.active = false;
		init(go.AddComponent<T>());
		return go;
	}

	/// <summary>
	/// Each HintType passed in the iTween.Hash of named values builds its own blocks: a message
	/// with a timeout, a spot's yields, a permanent-emitter building, the main building and a map
	/// point.
	/// </summary>
	[Fact]
	public void EachTypeGetsItsBlocks() {
		Hint hint = Pile().GetComponent<Hint>();
		// The 0.5 s timeout closes the message popup by itself, so it is gone 0.6 s later.
		hint.ShowPopup(iTween.Hash("type", Hint.HintType.TYPE_MESSAGE, "header", "wood", "message", "msg", "timeout", 0.5f));
		Assert.Equal(new List<string> { "Wood pile", "Hello" }, Texts(Popup().transform));
		LevelKit.Seconds(0.6f);
		Assert.Null(Popup());
		// A spot whose object has no Resource: its yields under the default header.
		hint.ShowPopup(iTween.Hash("type", Hint.HintType.TYPE_SPOT, "header", "wood", "spot", new Dictionary<ResourceManager.Types, int> { { ResourceManager.Types.WOOD, 4 } }));
		Assert.Equal(new List<string> { "Wood pile", "Gives", "4" }, Texts(Popup().transform));

		// An inactive building with an emitter of two wood, an Upgrade, and a Resource that uses
		// five wood.
		GameObject b = Off<PermanentResourceEmitter>(e => { e.Type = ResourceManager.Types.WOOD; e.Count = 2; });
		b.AddComponent<Upgrade>();
		b.AddComponent<Resource>().resourceUses[ResourceManager.Types.WOOD] = 5;
		hint.ShowPopup(iTween.Hash("type", Hint.HintType.TYPE_BUILDING_PERMANENT_RESOURCE_EMITTER, "header", "wood",
			"upgrade", b.GetComponent<Upgrade>(), "resource", b.GetComponent<Resource>(), "emitter", b.GetComponent<PermanentResourceEmitter>()));
		List<string> texts = Texts(Popup().transform);
		// Sorted before comparing, so only which strings appear is checked, not their layout
		// order.
		texts.Sort();
		Assert.Equal(new List<string> { "2", "4", "5", "ui.hint.building.cangive", "ui.hint.building.give", "ui.hint.building.upgrade", "Wood pile" }, texts);

		hint.ShowPopup(iTween.Hash("type", Hint.HintType.TYPE_MAIN_BUILDING, "header", "wood", "upgrade", b.GetComponent<Upgrade>(),
			"resource", b.GetComponent<Resource>(), "subheader2", "ui.text.freepeoples"));
		Assert.Equal(new List<string> { "Wood pile", "ui.text.freepeoples", "1", "ui.hint.building.upgrade", "5" }, Texts(Popup().transform));

		// The new tables give the map point its level order and labels. Level "two" is second,
		// which gives "Level 2".
		EngineHost.RegisterAsset("Levels/order", new TextAsset("one\ntwo"));
		EngineHost.RegisterAsset("Localization/en", new TextAsset("ui.map.level=Level\nui.map.besttime=Best"));
		// The stored results for level "two" are passed, a best time of 65 s (printed as 1:05) and
		// a Gold award, which picks gold_panel.
		DataStorage.GetInstance().SetBool("two_passed", true);
		DataStorage.GetInstance().SetInt("two_best_time", 65);
		DataStorage.GetInstance().SetString("two_award", "Gold");
		// Closes the pile's popup at once, so Popup() can only find the map point's popup.
		hint.HidePopupInstantly();
		GameObject map = LevelKit.Object("2", new Vector3(0, -200, 0), null, go => go.AddComponent<MapPoint>());
		map.GetComponent<Hint>().ShowPopup();
		PopupHint popup = Popup();
		Assert.Equal(new List<string> { "Level 2", "Best 1:05" }, Texts(popup.transform));
		tk2dSprite award = popup.GetComponentInChildren<tk2dSprite>();
		Assert.Equal(award.GetSpriteIdByName("gold_panel"), award.spriteId);
		Assert.Equal(10, popup.padding);
		Assert.Equal(9 * 10 + 2 * 10, popup.sx); // "Best 1:05" is widest, padding on each side
		Assert.Empty(EngineHost.Errors);
	}

	// Near the top the popup goes below the object; at a side it moves inwards.
	[Fact]
	public void PopupIsKeptInsideTheScreen() {
		Hint hint = Pile().GetComponent<Hint>();
		// (-500, 370) is near the top-left corner of a screen that spans x from -512 to 512.
		hint.transform.position = new Vector3(-500, 370, 0);
		hint.ShowPopup();
		PopupHint popup = Popup();
		Bounds obj = Boundaries.GetRenderBounds(hint.gameObject);
		// The popup's top edge, position.y plus meshHeight, must be at or below the bottom of the
		// object's render bounds.
		Assert.True(popup.transform.position.y + popup.meshHeight <= obj.min.y + 0.01f);
		// position.x is the popup's horizontal centre, so half the mesh width on each side must
		// stay within ±512.
		Assert.True(popup.transform.position.x - popup.meshWidth / 2 >= -512);
		hint.transform.position = new Vector3(500, 0, 0);
		hint.ShowPopup();
		popup = Popup();
		Assert.True(popup.transform.position.x + popup.meshWidth / 2 <= 512);
	}

	// A flag shows its target's trade icons and hands it the pointer; with the resource cast on, yields and the totem turn blue.
	[Fact]
	public void MerchantFlagAndResourceCast() {
		Resource pile = Pile();
		tk2dSpriteCollectionData art = LevelKit.Sprites;
		// Appends a definition named wood. The flag's two child icons are expected to take this
		// last id.
		System.Array.Resize(ref art.spriteDefinitions, art.spriteDefinitions.Length + 1);
		art.spriteDefinitions[art.spriteDefinitions.Length - 1] = new tk2dSpriteDefinition { name = "wood", boundsData = new Vector3[] { Vector3.zero, new Vector3(8, 8, 0) } };
		CastManager.GetInstance().EnableCast(CastManager.CastType.CAST_RESOURCE_INCREASE);
		GameObject flag = LevelKit.Object("Flag", new Vector3(-200, 0, 0), null, go => {
			LevelKit.Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
			for (int i = 0; i < 2; i++) LevelKit.Sprite<tk2dSprite>(new GameObject("icon"), "blank").transform.parent = go.transform;
			go.AddComponent<MerchantFlag>().target = pile.gameObject;
		});
		tk2dTextMesh totem = LevelKit.Object("Totem", new Vector3(0, -300, 0), null, go => go.AddComponent<tk2dTextMesh>().gameObject.AddComponent<HintTotemResource>()).GetComponent<tk2dTextMesh>();
		LevelKit.Seconds(0.1f);
		Assert.Equal(Color.blue, totem.color);
		// The flag keeps its own blank sprite; only its child icons change.
		Assert.Equal(LevelKit.Sprites.GetSpriteIdByName("blank"), flag.GetComponent<tk2dSprite>().spriteId);
		foreach (Transform icon in flag.transform) Assert.Equal(art.spriteDefinitions.Length - 1, icon.GetComponent<tk2dSprite>().spriteId);

		EngineHost.SetMouse(LevelKit.ScreenPoint(flag));
		LevelKit.Seconds(0.3f);
		PopupHint popup = Popup();
		// Hovering the flag opens the pile's popup, centred on the pile's x rather than the
		// flag's.
		Assert.Equal(pile.transform.position.x, popup.transform.position.x);
		tk2dTextMesh[] texts = popup.GetComponentsInChildren<tk2dTextMesh>();
		Assert.Equal(new Color(0, 0, 1, 1), texts[texts.Length - 1].color);
		Assert.Empty(EngineHost.Errors);
	}
}
