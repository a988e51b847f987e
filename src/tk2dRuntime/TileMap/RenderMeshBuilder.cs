/*
 * Builds the render meshes for a tile map. Build walks every non-empty layer's grid of chunks and
 * skips a chunk when neither its sprite chunk nor its color chunk is dirty, unless a build is
 * forced. Otherwise it clears the chunk's old mesh and calls BuildForChunk. BuildForChunk adds
 * each tile's sprite-definition vertices, shifted by the tile's position, and tints them from the
 * color chunk. It groups triangle indices by material and writes one submesh for each material in
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tk2dRuntime.TileMap
{
	/// <summary>
	/// Partitioned mesh builder
	/// </summary>
	public static class RenderMeshBuilder 
	{
		public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk, bool useColor, bool skipPrefabs, int baseX, int baseY)
		{
			List<Vector3> positions = new List<Vector3>();
			List<Color> colors = new List<Color>();
			List<Vector2> uvs = new List<Vector2>();
			
			int[] spriteIdsInChunk = chunk.spriteIds;
			
			// Build arrays
			Vector3 tileSize = tileMap.data.tileSize;
			int numDefinitions = tileMap.spriteCollection.spriteDefinitions.Length;
			
			Object[] tilePrefabsArray = tileMap.data.tilePrefabs;
			
			// This color is used when tinting is off. It is taken before useColor may be switched
			// off below, so it can still be the channel's clear color.
			Color32 clearColor = (Color32)((useColor && tileMap.ColorChannel != null) ? tileMap.ColorChannel.clearColor : Color.white);
			if (colorChunk == null || colorChunk.colors.Length == 0) {
				useColor = false;
			}
			
			// Build submesh layout
			int dx, dy, startX, stopX, startY, stopY;
			// The loop order follows the sort method and sets the order in which tiles append
			// vertices and triangles, which is their draw order within a submesh.
			BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY,
				out startX, out stopX, out dx, out startY, out stopY, out dy);

			List<int>[] indicesPerMaterial = new List<int>[tileMap.spriteCollection.materials.Length];
			for (int i = 0; i < indicesPerMaterial.Length; ++i) {
				indicesPerMaterial[i] = new List<int>();
			}
			
			// Colors sit on tile corners, so each row has one more entry than there are tiles.
			// With partitionSizeX 32 the stride is 33, and tile (2,1) reads entries 35, 36, 68 and
			// 69.
			int colorStride = tileMap.partitionSizeX + 1;
			for (int y = startY; y != stopY; y += dy)
			{
				for (int x = startX; x != stopX; x += dx)
				{
					int tile = spriteIdsInChunk[y * tileMap.partitionSizeX + x];
					
					Vector3 basePosition = new Vector3(tileSize.x * x, tileSize.y * y, 0.0f);
					// An id outside the definition range, such as a negative one, produces no
					// geometry.
					if (tile < 0 || tile >= numDefinitions) { 
						continue; 
					}
					
					if (skipPrefabs && tilePrefabsArray[tile]) { 
						continue; 
					}
					
					tk2dSpriteDefinition def = tileMap.spriteCollection.spriteDefinitions[tile];
					// Definition indices are local to the sprite, so each one is offset by the
					// vertex count before this tile's vertices are added.
					int currIndex = positions.Count;

					for (int i = 0; i < def.positions.Length; ++i) 
					{
						if (useColor) 
						{
							Color cb00 = (Color)colorChunk.colors[x + y * colorStride];
							Color cb10 = (Color)colorChunk.colors[x + y * colorStride + 1];
							Color cb01 = (Color)colorChunk.colors[x + (y + 1) * colorStride];
							Color cb11 = (Color)colorChunk.colors[x + (y + 1) * colorStride + 1];
							
							Vector3 untrimmedVertex = def.positions[i] - def.untrimmedBoundsData[0];
							// The vertex is made relative to the tile and normalized to 0..1 per
							// axis, then clamped. With tileSize.x 1, a local x of -0.5 gives u 0
							// and +0.5 gives u 1.
							Vector3 uvVert = untrimmedVertex + tileMap.data.tileSize * 0.5f;
							float u = Mathf.Clamp01(uvVert.x / tileMap.data.tileSize.x);
							float v = Mathf.Clamp01(uvVert.y / tileMap.data.tileSize.y);
							
							// Bilinear blend: first across u along the bottom and top corner
							// pairs, then across v between those two results.
							Color cbo0 = Color.Lerp(cb00, cb10, u);
							Color cbo1 = Color.Lerp(cb01, cb11, u);
							Color cv = Color.Lerp(cbo0, cbo1, v);
							colors.Add(cv);
						}
						else {
							colors.Add(clearColor);
						}
						positions.Add(basePosition + def.positions[i]);
						uvs.Add(def.uvs[i]);
					}
					
					List<int> indices = indicesPerMaterial[def.materialId];
					
					for (int i = 0; i < def.indices.Length; ++i) {
						indices.Add(currIndex + def.indices[i]);
					}
				}
			}

			if (chunk.mesh == null)
				chunk.mesh = tileMap.GetOrCreateMesh();

			// Vertices are assigned before SetTriangles, because Unity checks triangle indices
			// against the current vertex count.
			chunk.mesh.vertices = positions.ToArray();
			chunk.mesh.uv = uvs.ToArray();
			chunk.mesh.colors = colors.ToArray();

			// Assign materials to appropriate submeshes
			List<Material> finalMaterials = new List<Material>();
			// Submeshes keep material-id order and skip unused materials, so the renderer's
			// material index matches the submesh index. If only materials 0 and 2 are used, that
			// gives two submeshes with materials [m0, m2].
			int mtlId = 0;
			int validSubMeshCount = 0;
			foreach (var mtl in indicesPerMaterial) {
				if (mtl.Count > 0) {
					finalMaterials.Add(tileMap.spriteCollection.materials[mtlId]);
					++validSubMeshCount;
				}
				++mtlId;
			}

			if (validSubMeshCount > 0) {
				chunk.mesh.subMeshCount = validSubMeshCount;
				chunk.gameObject.renderer.materials = finalMaterials.ToArray();
				
				int subMeshId = 0;
				foreach (var mtl in indicesPerMaterial) {
					if (mtl.Count > 0) {
						chunk.mesh.SetTriangles(mtl.ToArray(), subMeshId);
						++subMeshId;
					}
				}
			}

			chunk.mesh.RecalculateBounds();
			if (tileMap.serializeRenderData) {
				chunk.mesh.RecalculateNormals();
			}

			MeshFilter meshFilter = chunk.gameObject.GetComponent<MeshFilter>();
			meshFilter.sharedMesh = chunk.mesh;
		}
		
		public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild) {
			// Outside edit mode, tiles that have a prefab are left out of the mesh.
			bool skipPrefabs = !editMode;
			bool buildOnlyDirty = !forceBuild;
			
			int numLayers = tileMap.data.NumLayers;
			for (int layerId = 0; layerId < numLayers; ++layerId)
			{
				Layer layer = tileMap.Layers[layerId];
				if (layer.IsEmpty) { 
					continue; 
				}
				// Tinting is off for every layer while the color channel is empty; otherwise the
				// layer's own setting decides.
				bool useColor = tileMap.ColorChannel.IsEmpty ? false : tileMap.data.Layers[layerId].useColor;
				
				int numRows = layer.numRows;
				for (int y = 0; y < numRows; ++y) 
				{
					int yOffset = y * layer.divY;
					int numColumns = layer.numColumns;
					for (int x = 0; x < numColumns; ++x) 
					{
						int xOffset = x * layer.divX;
						SpriteChunk chunk = layer.GetChunk(x, y);
						ColorChunk colorChunk = tileMap.ColorChannel.GetChunk(x, y);
						bool colorChunkDirty = colorChunk != null && colorChunk.Dirty;

						if (buildOnlyDirty && !colorChunkDirty && !chunk.Dirty) {
							continue;
						}
						
						// The mesh is cleared before the emptiness check, so a chunk that has
						// become empty loses its stale geometry.
						if (chunk.mesh != null) {
							chunk.mesh.Clear();
						}
						
						if (chunk.IsEmpty) {
							continue; 
						}
						
						BuildForChunk(tileMap, chunk, colorChunk, useColor, skipPrefabs, xOffset, yOffset);

						// Tag as build
						if (chunk.mesh != null) {
							tileMap.TouchMesh(chunk.mesh);
						}
					}
				}
			}
		}
	}
}
