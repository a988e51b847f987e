/*
 * Tests of visual effects: the blocked-path marker trail, nine-slice PopupMesh geometry, the
 * tile-map render mesh built by RenderMeshBuilder, and several small effects such as snow
 * wrap-around, trails, night and timed destruction. Each test starts from Scene.New, builds
 * objects through LevelKit and advances time with LevelKit.Seconds or EngineHost.Step before
 * checking positions, colours and EngineHost.Errors.
 */
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;
using Xunit;

public class EffectTests {
	/// <summary>
	/// Sorting by x puts index 0 next to home on this left-to-right path.
	/// </summary>
	static List<tk2dSprite> Markers() {
		List<tk2dSprite> found = new List<tk2dSprite>();
		foreach (tk2dSprite s in Object.FindObjectsOfType(typeof(tk2dSprite))) if (s.name.StartsWith("pathMarker")) found.Add(s);
		found.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		return found;
	}

	// A click on a pile behind a blocked waypoint: markers every 40 units up to the barrier, red there, then faded and gone.
	[Fact]
	public void BlockedPathShowsTheErrorPathUpToTheBarrier() {
		PathManager paths = Scene.New();
		GameObject home = LevelKit.Building("LivingMain", new Vector3(-300, -200, 0));
		GameObject stone = LevelKit.Object("Stone", new Vector3(0, -100, 0), null, go => LevelKit.Sprite<tk2dSprite>(go, "blank"));
		Resource pile = LevelKit.Pile("Wood", new Vector3(300, 150, 0), 2f, new object[] { ResourceManager.Types.WORKER, 1 }, new object[0]);
		WayPoint a = LevelKit.WayPoint(paths, "wp_home", new Vector3(-300, -150, 0), null, home);
		WayPoint b = LevelKit.WayPoint(paths, "wp_stone", new Vector3(0, -150, 0), new WayPoint[] { a }, stone);
		// The stone sits on the middle waypoint, so the path from home to the wood runs through
		// it.
		LevelKit.WayPoint(paths, "wp_wood", new Vector3(300, 100, 0), new WayPoint[] { b }, pile.gameObject);
		LevelKit.OpenPaths(paths);
		LevelKit.Seconds(0.1f);
		LevelKit.Click(pile.gameObject, 0);
		Assert.False(TaskManager.GetInstance().HaveTaskOnTarget(pile.gameObject));
		LevelKit.Seconds(0.25f);
		// A quarter second in, the stone flashes red through its material's _Brightness colour.
		Color flash = stone.renderer.material.GetColor("_Brightness");
		Assert.True(flash.r > 0.9f && flash.g < 0.01f);
		LevelKit.Seconds(0.3f);
		List<tk2dSprite> m = Markers();
		// Eight markers 40 apart from x -300 end at x -20, the last before the stone's waypoint at
		// x 0; that last one is red.
		Assert.Equal(8, m.Count);
		for (int i = 0; i < 8; i++) {
			Assert.Equal(new Vector3(-300 + 40 * i, -150, 0), m[i].transform.position);
			Assert.Equal(i == 7 ? Color.red : Color.white, m[i].color);
			Assert.Equal(1f, m[i].colorAlpha);
			Assert.Equal(i % 2 == 0 ? 1f : -1f, m[i].scale.x);
			if (i < 7) Assert.Equal(270f, m[i].transform.eulerAngles.z, 2); // along +x, the last one turns to the next point
		}
		Assert.Equal(Color.clear, stone.renderer.material.GetColor("_Brightness"));
		Assert.NotNull(GameObject.Find("TutorialArrow_2(Clone)"));
		LevelKit.Seconds(1.2f);
		// After 1.2 more seconds the last marker has faded to alpha 0; 1.3 seconds later all
		// markers and the tutorial arrow are gone.
		Assert.Equal(0f, m[7].colorAlpha);
		LevelKit.Seconds(1.3f);
		Assert.Empty(Markers());
		Assert.Null(GameObject.Find("TutorialArrow_2(Clone)"));
		Assert.Empty(EngineHost.Errors);
	}

	// The comment's case: a 96x96 texture, sx 200 and sy 100 give a 32 border and a 264 by 164 mesh from y 0.
	[Fact]
	public void NineSliceMeshHasTheSizesItsCommentGives() {
		Scene.New();
		PopupMesh popup = LevelKit.Object("Frame", Vector3.zero, null, go => {
			go.AddComponent<MeshFilter>();
			go.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Popup"));
			go.renderer.sharedMaterial.mainTexture = new Texture2D(96, 96);
			PopupMesh p = go.AddComponent<PopupMesh>();
			p.sx = 200;
			p.sy = 100;
		}).GetComponent<PopupMesh>();
		EngineHost.Step();
		// Border 96 / 3 = 32; width 200 + 2 * 32 = 264, height 100 + 2 * 32 = 164.
		Assert.Equal(new float[] { 264, 164, 32, 32 }, new float[] { popup.meshWidth, popup.meshHeight, popup.meshBorderWidth, popup.meshBorderHeight });
		Mesh mesh = popup.GetComponent<MeshFilter>().sharedMesh;
		// The mesh starts at y 0, so its centre is at half the height, 82.
		Assert.Equal(new Bounds(new Vector3(0, 82, 0), new Vector3(264, 164, 0)), mesh.bounds);
		// Nine quads of two triangles each: 9 * 6 = 54 indices.
		Assert.Equal(54, mesh.triangles.Length);
		// Column edges: half width 132 and the border 32 inside it at 100; row edges 0, 32, 164 -
		// 32 = 132 and 164. Quad q has column q / 3 and row q % 3, and its UVs span that third of
		// the texture.
		float[] xs = { -132, -100, 100, 132 }, ys = { 0, 32, 132, 164 };
		for (int q = 0; q < 9; q++) {
			int c = q / 3, r = q % 3;
			Assert.Equal(new Vector3(xs[c], ys[r], 0), mesh.vertices[q * 4]);
			Assert.Equal(new Vector3(xs[c + 1], ys[r + 1], 0), mesh.vertices[q * 4 + 1]);
			Assert.Equal(new Vector2(c / 3f, r / 3f), mesh.uv[q * 4]);
			Assert.Equal(new Vector2(c / 3f + 1 / 3f, r / 3f + 1 / 3f), mesh.uv[q * 4 + 1]);
		}
		// Every triangle winds clockwise as the camera sees it, so none is culled as a back face.
		Vector3[] v = mesh.vertices;
		int[] tri = mesh.triangles;
		for (int t = 0; t < 54; t += 3) {
			Vector3 a = v[tri[t + 1]] - v[tri[t]], b = v[tri[t + 2]] - v[tri[t]];
			Assert.True(a.x * b.y - a.y * b.x < 0);
		}
	}

	/// <summary>
	/// One material per submesh, in submesh order.
	/// </summary>
	static string[] Shaders(SpriteChunk c) {
		return System.Array.ConvertAll(c.gameObject.renderer.materials, m => m.shader.name);
	}

	/// <summary>
	/// A 10-unit square tile centred on its origin, two triangles over four vertices, drawn with
	/// the given material index.
	/// </summary>
	static tk2dSpriteDefinition Tile(int materialId) {
		return new tk2dSpriteDefinition { materialId = materialId, indices = new int[] { 0, 1, 2, 2, 1, 3 }, uvs = new Vector2[4],
			positions = new Vector3[] { new Vector3(-5, -5, 0), new Vector3(5, -5, 0), new Vector3(-5, 5, 0), new Vector3(5, 5, 0) },
			untrimmedBoundsData = new Vector3[] { Vector3.zero, new Vector3(10, 10, 0) } };
	}

	// Two 2x2 chunks; tiles 0 and 2 use material 0, tile 1 material 2, tile 2 has a prefab; only the left chunk is dirty.
	[Fact]
	public void TileMapChunkIsBuiltWithTintAndASubmeshPerMaterial() {
		Scene.New();
		Material[] mats = { new Material(Shader.Find("m0")), new Material(Shader.Find("m1")), new Material(Shader.Find("m2")) };
		tk2dTileMap map = LevelKit.Object("Map", Vector3.zero, null, go => {
			tk2dTileMap t = go.AddComponent<tk2dTileMap>();
			t.spriteCollection = go.AddComponent<tk2dSpriteCollectionData>();
			t.spriteCollection.materials = mats;
			// Sprite 1 uses material 2, sprites 0 and 2 material 0; material 1 is never used, so a
			// chunk lists only m0 and m2.
			t.spriteCollection.spriteDefinitions = new tk2dSpriteDefinition[] { Tile(0), Tile(2), Tile(0) };
			t.partitionSizeX = t.partitionSizeY = 2;
			t.data = new tk2dTileMapData { tileSize = new Vector3(10, 10, 1), Layers = new LayerInfo[] { new LayerInfo() },
				tilePrefabs = new GameObject[] { null, null, new GameObject("TilePrefab") } };
			// 4 by 2 tiles in 2x2 chunks: (4 + 1) / 2 = 2 columns and (2 + 1) / 2 = 1 row,
			// matching the 2 by 1 colour channel.
			t.Layers = new Layer[] { new Layer(4, 2, 2, 2) };
			t.ColorChannel = new ColorChannel(2, 1);
			t.ColorChannel.clearColor = Color.blue;
		}).GetComponent<tk2dTileMap>();
		SpriteChunk left = map.Layers[0].GetChunk(0, 0), right = map.Layers[0].GetChunk(1, 0);
		foreach (SpriteChunk c in map.Layers[0].chunks) {
			c.gameObject = new GameObject("Chunk");
			c.gameObject.AddComponent<MeshFilter>();
			c.gameObject.AddComponent<Renderer>();
		}
		// Row-major: tile (0,0) is sprite 0, (1,0) sprite 1, (0,1) empty, (1,1) sprite 2, which
		// has the prefab.
		left.spriteIds = new int[] { 0, 1, -1, 2 };
		left.Dirty = true;
		right.spriteIds = new int[] { 1, -1, -1, -1 };
		ColorChunk colors = new ColorChunk { colors = new Color32[9] };
		// 3 by 3 corner colours with red stepping by 30: entry i is column i % 3, row i / 3.
		for (int i = 0; i < 9; i++) colors.colors[i] = new Color32((byte)(i * 30), 0, 0, 255);
		map.ColorChannel.chunks[0] = colors;

		// Unforced, only the dirty left chunk is built, and the prefab tile gets no geometry.
		RenderMeshBuilder.Build(map, false, false);
		Assert.Null(right.mesh);
		// Tile (0,0) takes corner entries 0, 1, 3 and 4 (red 0, 30, 90, 120); tile (1,0) is offset
		// by the 10-unit tile width.
		Mesh mesh = left.mesh;
		Assert.Equal(new Vector3[] { new Vector3(-5, -5, 0), new Vector3(5, -5, 0), new Vector3(-5, 5, 0), new Vector3(5, 5, 0),
			new Vector3(5, -5, 0), new Vector3(15, -5, 0), new Vector3(5, 5, 0), new Vector3(15, 5, 0) }, mesh.vertices);
		// Tile (1,0) blends corner entries 1, 2, 4 and 5: its corners take them as they are.
		Assert.Equal(new float[] { 0, 30, 90, 120, 30, 60, 120, 150 }, System.Array.ConvertAll(mesh.colors, c => (float)System.Math.Round(c.r * 255)));
		Assert.Equal(2, mesh.subMeshCount);
		Assert.Equal(new string[] { "m0", "m2" }, Shaders(left));
		// Submeshes follow material order: tile 0's indices go to m0, and tile 1's, shifted by its
		// 4 vertices, to m2.
		Assert.Equal(new int[] { 0, 1, 2, 2, 1, 3 }, mesh.GetTriangles(0));
		Assert.Equal(new int[] { 4, 5, 6, 6, 5, 7 }, mesh.GetTriangles(1));
		Assert.Same(mesh, left.gameObject.GetComponent<MeshFilter>().sharedMesh);

		// Forced, in edit mode: the prefab tile gets geometry, the right chunk (no colours) takes the clear colour.
		RenderMeshBuilder.Build(map, true, true);
		// The prefab tile now adds four vertices at 8 to 11, drawn with material 0 like sprite 0.
		Assert.Equal(12, left.mesh.vertices.Length);
		Assert.Equal(new int[] { 0, 1, 2, 2, 1, 3, 8, 9, 10, 10, 9, 11 }, left.mesh.GetTriangles(0));
		// The right chunk's one tile is sprite 1, hence only m2; its colour chunk is null, so the
		// clear colour is used.
		Assert.Equal(4, right.mesh.vertices.Length);
		Assert.Equal(Color.blue, right.mesh.colors[0]);
		Assert.Equal(new string[] { "m2" }, Shaders(right));
	}

	[Fact]
	public void SmallEffectsKeepTheirRules() {
		Scene.New();
		Snow snow = LevelKit.Object("Snow", Vector3.zero, null, go => go.AddComponent<Snow>().flakesCount = 2).GetComponent<Snow>();
		SnowSelectLevel area = LevelKit.Object("Area", new Vector3(100, 0, 0), null, go => go.AddComponent<SnowSelectLevel>().flakesCount = 1).GetComponent<SnowSelectLevel>();
		Night night = LevelKit.Object("Night", Vector3.zero, null, go => go.AddComponent<Night>().shader = Shader.Find("Night")).GetComponent<Night>();
		GameObject timed = LevelKit.Object("Timed", Vector3.zero, null, go => { go.AddComponent<ParticleSystem>().duration = 0.5f; go.AddComponent<DestroyTime>(); });
		tk2dSprite unit = LevelKit.Sprite<tk2dSprite>(new GameObject("Unit"), "worker_icon");
		GameObject trail = LevelKit.Object("Trail", Vector3.zero, null, go => go.AddComponent<tk2dTrailParent>().targetSprite = unit);
		GameObject house = LevelKit.Object("House", new Vector3(50, 60, 0), null, go => LevelKit.Sprite<tk2dSprite>(go, "blank"));
		EngineHost.Step();
		// A flake past the right and the bottom edge comes back at the left and the top; past the left, at the right.
		Transform flake = snow.transform.GetChild(0), other = area.transform.GetChild(0);
		// Screen edges at ±640 and ±400: x 641 wraps to -640 and y -401 to 400.
		flake.position = new Vector3(641, -401, -2000);
		// The area sits at x 100; a flake at x 69 is expected back at 130.
		other.position = new Vector3(69, 0, -2000);
		EngineHost.Step();
		Assert.Equal(new Vector3(-640, 400), new Vector3(flake.position.x, flake.position.y));
		Assert.Equal(130, other.position.x);
		flake.position = new Vector3(-641, 0, -2000);
		EngineHost.Step();
		Assert.Equal(640, flake.position.x);
		// The shake runs through the 20 frames below and leaves the house where it started.
		GameUIAnimations.GetInstance().BuildingShake(house);
		for (int i = 0; i < 20; i++) {
			// The unit moves 10 units a frame so each trail copy has its own position.
			unit.transform.position += Vector3.right * 10;
			EngineHost.Step();
		}
		Assert.Equal(new Vector3(50, 60, 0), house.transform.position);
		Assert.True(timed != null);
		// The trail keeps 8 copies of the sprite behind it, the older ones fainter; it empties when the sprite is hidden.
		Assert.Equal(8, trail.transform.childCount);
		// Child 7 is the newest copy, one unit behind the sprite along z; alpha runs from 1/24 on
		// child 0 to 8/24 on child 7.
		Transform last = trail.transform.GetChild(7);
		Assert.Equal(unit.transform.position + Vector3.forward, last.position);
		Assert.Equal(unit.spriteId, last.GetComponent<tk2dSprite>().spriteId);
		Assert.Equal(1f / 8 / 3, trail.transform.GetChild(0).GetComponent<tk2dSprite>().colorAlpha, 4);
		Assert.Equal(8f / 8 / 3, last.GetComponent<tk2dSprite>().colorAlpha, 4);
		unit.gameObject.active = false;
		// Within 0.4 seconds of hiding the sprite the trail empties, and the 0.5-second particle
		// object has been destroyed.
		LevelKit.Seconds(0.4f);
		Assert.Equal(0, trail.transform.childCount);
		Assert.True(timed == null);
		Assert.True(night.isEnabled);
		// Night is still on at this point and off 2.3 seconds later.
		LevelKit.Seconds(2.3f);
		Assert.False(night.isEnabled);
		// With its target sprite destroyed, the trail object is gone within two frames.
		Object.Destroy(unit.gameObject);
		EngineHost.Step(2);
		Assert.True(trail == null);
		Assert.Empty(EngineHost.Errors);
	}
}
