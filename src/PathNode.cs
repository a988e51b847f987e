/*
 * Acts as a pathfinding node for AStarHelper, exposing its transform position and a list of linked
 * nodes. CreateGrid builds a width by height field of cube nodes in the x-z plane around a center.
 * It leaves random holes and links each node to up to eight surrounding cells.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PathNode : MonoBehaviour, IPathNode<PathNode>
{
	public List<PathNode> connections;
	
	public Color nodeColor = new Color(0.05f, 0.3f, 0.05f, 0.1f);
	
	public bool Invalid
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// destroyed node reads as invalid.
		get { return (this == null); }
	}
	
	public List<PathNode> Connections
	{
		get { return connections; }
	}
	
	public Vector3 Position
	{
		get { return transform.position; }
	}
	
	/// <summary>
	/// Draws each link as a debug line every frame, skipping null entries.
	/// </summary>
	public void Update()
	{
		if (connections == null)
		{
			return;
		}
		
		for (int i = 0; i < connections.Count; i++)
		{
			if (connections[i] == null)
			{
				continue;
			}
			
			Debug.DrawLine(transform.position, connections[i].Position, nodeColor);
		}
	}
	
	public void Awake()
	{
		// Keeps Connections non-null, since CreateGrid adds to it right after AddComponent.
		if (connections == null)
		{
			connections = new List<PathNode>();
		}
	}
	
	#region Server
	
	public static int pnIndex = 0;
	
	public static PathNode Spawn(Vector3 inPosition)
	{
		GameObject newObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// pnIndex is a shared counter that gives each spawned node a distinct name.
		newObject.name = "pn_" + pnIndex;
        newObject.transform.position = inPosition;
        pnIndex++;
        PathNode newNode = newObject.AddComponent<PathNode>();
		return newNode;
	}
	
	public static List<PathNode> CreateGrid(Vector3 center, Vector3 spacing, int[] dim, float randomSpace)
	{
		GameObject nodesCollector = new GameObject("grid");
		
		// A fixed seed gives the same holes on every call; it also sets Unity's shared random
		// state.
		UnityEngine.Random.seed = 1337;
		
		int width = dim[0];
		int height = dim[1];
		
		float width_ext = spacing.x * width;
		float height_ext = spacing.z * height;
		
		// The first cell center sits half a spacing in from the edge: width 3, spacing 2 and
		// center 0 give -2, 0 and 2.
		float start_x = center.x - width_ext / 2 + spacing.x / 2;
		float start_y = center.z - height_ext / 2 + spacing.z / 2;
		
		List<PathNode> grid = new List<PathNode>();
		
		// make nodes
		for (int x = 0; x < width; x++)
		{
			float cur_x = x * spacing.x + start_x;
			for (int y = 0; y < height; y++)
			{
				// randomSpace is the chance of a hole per cell; the null placeholder keeps the
				// index math valid.
				if (randomSpace > 0f && UnityEngine.Random.value <= randomSpace)
				{
					grid.Add(null);
					continue;
				}
				
				float cur_y = y * spacing.z + start_y;
				
				PathNode node = Spawn(new Vector3(cur_x, 0f, cur_y));
				grid.Add(node);
				
				node.transform.parent = nodesCollector.transform;
			}
		}
		
		// link nodes
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				List<int> neighbors = new List<int>();
				
				// Nodes are stored column by column: with height 4, cell x 1, y 2 is index 6.
				int index = x * height + y;
				
				PathNode node = grid[index];
				if (AStarHelper.Invalid(node))
				{
					continue;
				}
				
				// get neighbors around cell
				if (x != 0)
				{
					neighbors.Add((x - 1) * height + y);
				}
				
				if (x != width - 1)
				{
					neighbors.Add((x + 1) * height + y);
				}
				
				if (y != 0)
				{
					neighbors.Add(x * height + (y - 1));
				}
				
				if (y != height - 1)
				{
					neighbors.Add(x * height + (y + 1));
				}
				
				if (x != 0 && y != 0)
				{
					neighbors.Add((x - 1) * height + (y - 1));
				}
				
				if (x != width - 1 && y != height - 1)
				{
					neighbors.Add((x + 1) * height + (y + 1));
				}
				
				if (x != 0 && y != height - 1)
				{
					neighbors.Add((x - 1) * height + (y + 1));
				}
				
				if (x != width - 1 && y != 0)
				{
					neighbors.Add((x + 1) * height + (y - 1));
				}
				
				// add neighbors to path list
				for (int i = 0; i < neighbors.Count; i++)
				{
					PathNode neighbor = grid[neighbors[i]];
					if (AStarHelper.Invalid<PathNode>(neighbor))
					{
						continue;
					}
					
					node.Connections.Add(neighbor);
				}
			}
		}
		
		return grid;
	}
	
	#endregion
}
