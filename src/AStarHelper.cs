/*
 * Runs A* search over any graph whose nodes implement IPathNode. Calculate grows an open list from
 * start, always expanding the node with the lowest f score (cost so far plus straight-line
 * distance to goal). It records each node's best predecessor in came_from. When goal is picked
 * from the open list, ReconstructPath walks the predecessors back to start; if the open list
 * empties, the result is null. Straight-line distance serves as both edge cost and heuristic.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AStarHelper
{
	public static bool Invalid<T>(T inNode) where T : IPathNode<T>
	{
		// Null and destroyed nodes both count as invalid.
		return (inNode == null || inNode.Invalid);
	}
	
	private static float Distance<T>(T start, T goal) where T : IPathNode<T>
	{
		if (Invalid(start) || Invalid(goal))
		{
			// An invalid endpoint gets an infinite distance, so such an edge never wins.
			return float.MaxValue;
		}
		
		return Vector3.Distance(start.Position, goal.Position);
	}
	
	static float HeuristicCostEstimate<T>(T start, T goal) where T : IPathNode<T>
	{
		return Distance(start, goal);
	}
	
	/// <summary>
	/// Linear scan; on equal scores the later node wins, because only greater scores are skipped.
	/// </summary>
	static T LowestScore<T>(List<T> openset, Dictionary<T, float> scores) where T : IPathNode<T>
	{
		int bestIndex = 0;
		float bestScore = float.MaxValue;
		
		for (int i = 0; i < openset.Count; i++)
		{
			if (scores[openset[i]] > bestScore)
			{
				continue;
			}
			
			bestIndex = i;
			bestScore = scores[openset[i]];
		}
		
		return openset[bestIndex];
	}
	
	/// <summary>
	/// Recurses back to the node with no predecessor (start) before adding, so result runs from
	/// start to current; recursion depth equals path length.
	/// </summary>
	static void ReconstructPath<T>(Dictionary<T, T> came_from, T current_node, ref List<T> result) where T : IPathNode<T>
	{
		if (came_from.ContainsKey(current_node))
		{
			ReconstructPath(came_from, came_from[current_node], ref result);
			result.Add(current_node);
		}
		else
		{
			result.Add(current_node);
		}
	}
	
	public static List<T> Calculate<T>(T start, T goal) where T : IPathNode<T>
	{
		List<T> evaluated_nodes = new List<T>();
		
		// the set of tentative nodes to be evaluated, initially containing the start node
		List<T> openset = new List<T>();
		openset.Add(start);
		
		// the map of navigated nodes
		Dictionary<T, T> came_from = new Dictionary<T, T>();
		
		// cost from start along best known path
		Dictionary<T, float> scores_g = new Dictionary<T, float>();
		scores_g[start] = 0f;
		
		// Estimated total cost from start to goal through y.
		Dictionary<T, float> scores_h = new Dictionary<T, float>();
		scores_h[start] = HeuristicCostEstimate(start, goal);
		
		Dictionary<T, float> scores_f = new Dictionary<T, float>();
		scores_f[start] = scores_h[start];
		
		while (openset.Count != 0)
		{
			T current = LowestScore(openset, scores_f);
			
			// if goal, reconstruct and return
			if (current.Equals(goal))
			{
				List<T> result = new List<T>();
				ReconstructPath(came_from, current, ref result);
				return result;
			}
			
			openset.Remove(current);
			evaluated_nodes.Add(current);
			
			foreach (T neighbor in current.Connections)
			{
				// Evaluated nodes are never reopened.
				if (Invalid(neighbor) || evaluated_nodes.Contains(neighbor))
				{
					continue; // Ignore the neighbor which is already evaluated.
				}
				
				// The distance from start to a neighbor
				float tentative_g_score = scores_g[current] + Distance(current, neighbor);
				
				bool is_best = false;
				// A newly found node always takes this route; a known one only if the new cost is
				// lower.
				if (!openset.Contains(neighbor))
				{
					// Discover a new node
					openset.Add(neighbor);
					is_best = true;
				}
				else if (tentative_g_score < scores_g[neighbor])
				{
					// This path is the best until now. Record it!
					is_best = true;
				}
				
				if (is_best)
				{
					came_from[neighbor] = current;
					
					scores_g[neighbor] = tentative_g_score;
					scores_h[neighbor] = HeuristicCostEstimate(neighbor, goal);
					scores_f[neighbor] = scores_g[neighbor] + scores_h[neighbor];
				}
			}
		}
		
		// no path was found
		return null;
	}
}
