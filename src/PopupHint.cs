using System;
using System.Collections.Generic;
using UnityEngine;

// The hint popup: a PopupMesh nine-slice frame that stacks the blocks handed to it (header,
// text lines, icon rows) from the top down, each centred, and sizes the frame around them.
// Like PopupMesh, the frame starts at the popup's origin and grows upwards.
public class PopupHint : PopupMesh {
	public int padding;

	const float SPACING = 10f;
	List<GameObject> blocks = new List<GameObject>();

	// Adds a block below the ones already added (it is parented to the popup if it is not yet).
	public void AddBlock(GameObject block) {
		if (block.transform.parent != transform) block.transform.parent = transform;
		blocks.Add(block);
	}

	// Sizes the frame to the widest block and the height of all of them (plus padding on each
	// side), then puts each block in place inside the border. The mesh itself is built from the
	// same sx and sy by PopupMesh's Start.
	public void CreatePopup() {
		Bounds[] sizes = new Bounds[blocks.Count];
		float width = 0, height = 0;
		for (int i = 0; i < blocks.Count; i++) {
			sizes[i] = Boundaries.GetBounds(blocks[i]);
			width = Math.Max(width, sizes[i].size.x);
			height += sizes[i].size.y + (i > 0 ? SPACING : 0);
		}
		sx = (int)Math.Ceiling(width) + 2 * padding;
		sy = (int)Math.Ceiling(height) + 2 * padding;
		CreateSquares(sx, sy);

		Vector3 origin = transform.position;
		float top = origin.y + meshHeight - meshBorderHeight - padding;
		for (int i = 0; i < blocks.Count; i++) {
			Vector3 p = blocks[i].transform.position;
			Vector3 c = sizes[i].center;
			blocks[i].transform.position = new Vector3(p.x + origin.x - c.x, p.y + top - sizes[i].size.y / 2f - c.y, origin.z - 0.1f);
			top -= sizes[i].size.y + SPACING;
		}
	}
}
