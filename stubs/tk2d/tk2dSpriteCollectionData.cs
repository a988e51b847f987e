// Stand-in for 2D Toolkit's sprite collection data and sprite definitions, written for this project's scripts.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour {
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];
	public Texture[] textures = new Texture[0];

	// Index of the definition with this name, -1 when there is none.
	public int GetSpriteIdByName(string name) {
		if (spriteDefinitions != null)
			for (int i = 0; i < spriteDefinitions.Length; i++)
				if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return -1;
	}
}

public class tk2dSpriteDefinition {
	public string name = "";
	// Mesh of the sprite, local to it: vertices, their uvs and triangle indices into them.
	public Vector3[] positions;
	public Vector2[] uvs;
	public int[] indices;
	public int materialId;
	public Material material;
	// [0] = center, [1] = size; trimmed (the drawn part) and untrimmed (the whole source image).
	public Vector3[] boundsData;
	public Vector3[] untrimmedBoundsData;

	// The sprite's vertices: its positions, else the quad of boundsData.
	internal Vector3[] Corners() {
		if (positions != null && positions.Length > 0) return positions;
		if (boundsData == null || boundsData.Length < 2) return null;
		Vector3 c = boundsData[0], h = boundsData[1] * 0.5f;
		return new Vector3[] { new Vector3(c.x - h.x, c.y - h.y, c.z), new Vector3(c.x + h.x, c.y - h.y, c.z),
			new Vector3(c.x - h.x, c.y + h.y, c.z), new Vector3(c.x + h.x, c.y + h.y, c.z) };
	}
}
