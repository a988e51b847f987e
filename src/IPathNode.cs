/*
 * A node of a graph AStarHelper can search: its position, the nodes it links to, and whether it
 * is still usable (a destroyed node is invalid).
 */
using UnityEngine;
using System.Collections.Generic;

public interface IPathNode<T>
{
	List<T> Connections { get; }
	Vector3 Position { get; }
	bool Invalid { get; }
}
