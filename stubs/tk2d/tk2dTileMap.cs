// Stand-in for 2D Toolkit's tile map data (tk2dTileMap, tk2dTileMapData and the tk2dRuntime.TileMap chunk types) read by the mesh builder, written for this project's scripts.
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMapData {
	// Which corner's tiles are appended (drawn) first within a chunk.
	public enum SortMethod { BottomLeft, TopLeft, BottomRight, TopRight }
	public SortMethod sortMethod;
	public Vector3 tileSize = Vector3.one;
	// Indexed by sprite id: a prefab placed for that tile instead of geometry (needs an entry per sprite definition).
	public GameObject[] tilePrefabs = new GameObject[0];
	public LayerInfo[] Layers = new LayerInfo[0];
	public int NumLayers { get { return Layers == null ? 0 : Layers.Length; } }
}

public class tk2dTileMap : MonoBehaviour {
	public tk2dTileMapData data;
	public tk2dSpriteCollectionData spriteCollection;
	public int partitionSizeX = 32, partitionSizeY = 32; // tiles per chunk
	public bool serializeRenderData;
	public Layer[] Layers { get; set; }
	public ColorChannel ColorChannel { get; set; }
	List<Mesh> meshes = new List<Mesh>(); // the render meshes this map made or built; destroyed with it

	public Mesh GetOrCreateMesh() {
		Mesh m = new Mesh();
		meshes.Add(m);
		return m;
	}
	public void TouchMesh(Mesh mesh) {
		if (mesh != null && !meshes.Contains(mesh)) meshes.Add(mesh);
	}
	void OnDestroy() {
		foreach (Mesh m in meshes) if (m != null) Destroy(m);
		meshes.Clear();
	}
}

namespace tk2dRuntime.TileMap {
	public class LayerInfo {
		public bool useColor = true;
	}

	// One partition of a layer: a partitionSizeX x partitionSizeY grid of sprite ids (row-major, -1 = no tile),
	// and the object (Renderer + MeshFilter) that shows its mesh.
	public class SpriteChunk {
		public GameObject gameObject;
		public Mesh mesh;
		public int[] spriteIds;
		public bool Dirty { get; set; }
		public bool IsEmpty {
			get {
				if (spriteIds != null) foreach (int id in spriteIds) if (id >= 0) return false;
				return true;
			}
		}
	}

	public class Layer {
		public int divX, divY; // tiles per chunk
		public int numColumns, numRows; // chunks
		public SpriteChunk[] chunks;

		// A layer of width x height tiles in chunks of divX x divY, all tiles empty.
		public Layer(int width, int height, int divX, int divY) {
			this.divX = divX; this.divY = divY;
			numColumns = (width + divX - 1) / divX;
			numRows = (height + divY - 1) / divY;
			chunks = new SpriteChunk[numColumns * numRows];
			for (int i = 0; i < chunks.Length; i++) {
				chunks[i] = new SpriteChunk();
				chunks[i].spriteIds = new int[divX * divY];
				for (int j = 0; j < chunks[i].spriteIds.Length; j++) chunks[i].spriteIds[j] = -1;
			}
		}
		public SpriteChunk GetChunk(int x, int y) { return chunks[y * numColumns + x]; }
		public bool IsEmpty {
			get { foreach (SpriteChunk c in chunks) if (!c.IsEmpty) return false; return true; }
		}
	}

	// Tile-corner colours of one chunk: (divX + 1) x (divY + 1), row-major.
	public class ColorChunk {
		public Color32[] colors = new Color32[0];
		public bool Dirty { get; set; }
	}

	public class ColorChannel {
		public Color clearColor { get; set; }
		public int numColumns, numRows;
		public ColorChunk[] chunks; // null entries: chunks without colours

		public ColorChannel(int numColumns, int numRows) {
			clearColor = Color.white;
			this.numColumns = numColumns; this.numRows = numRows;
			chunks = new ColorChunk[numColumns * numRows];
		}
		public ColorChunk GetChunk(int x, int y) {
			return chunks == null || x < 0 || y < 0 || x >= numColumns || y >= numRows ? null : chunks[y * numColumns + x];
		}
		public bool IsEmpty {
			get { if (chunks != null) foreach (ColorChunk c in chunks) if (c != null && c.colors.Length > 0) return false; return true; }
		}
	}

	public static class BuilderUtil {
		// Loop bounds for a w x h chunk, the sort method's corner first: x from x0 while != x1 by dx, likewise y.
		public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int w, int h, out int x0, out int x1, out int dx, out int y0, out int y1, out int dy) {
			bool right = sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			bool top = sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			if (right) { x0 = w - 1; x1 = -1; dx = -1; } else { x0 = 0; x1 = w; dx = 1; }
			if (top) { y0 = h - 1; y1 = -1; dy = -1; } else { y0 = 0; y1 = h; dy = 1; }
		}
	}
}
