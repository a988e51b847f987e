/*
 * Holds an ordered array of waypoints that forms one route. It measures the route's length and
 * finds the first active object attached to an inner waypoint. It also resamples the route into
 * evenly spaced points, recording the index of the first point where an object-bearing waypoint is
 * reached and marking which points lie before visible or hidden waypoints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathCollection
{
	WayPoint[] _wayPoints;

	public PathCollection(WayPoint[] wayPoints)
	{
		_wayPoints = wayPoints;
	}

	public WayPoint[] wayPoints
	{
		get
		{
			return _wayPoints;
		}
	}

	/// <summary>
	/// Shrinks the array by one. Does nothing on an empty path.
	/// </summary>
	public void CutLast()
	{
		if (_wayPoints.Length > 0)
		{
			Array.Resize(ref _wayPoints, _wayPoints.Length - 1);
		}
	}

	/// <summary>
	/// Returns null for any out-of-range index instead of throwing.
	/// </summary>
	public WayPoint GetWayPoint(int index)
	{
		if (index > -1 && index < _wayPoints.Length)
			return _wayPoints[index];
		return null;
	}

	public int GetLength()
	{
		return _wayPoints.Length;
	}

	/// <summary>
	/// Sums the 2D distances between neighbouring waypoints. Paths with 0 or 1 points give 0.
	/// </summary>
	public float GetLengthInMeters()
	{
		float result = 0;

		for (int i = 1; i < _wayPoints.Length; i++)
		{
			result += Vector2.Distance(_wayPoints[i - 1].GetPosition(), _wayPoints[i].GetPosition());
		}

		return result;
	}

	/// <summary>
	/// Checks only inner waypoints. The first and last are skipped, so objects at the endpoints do
	/// not count.
	/// </summary>
	public bool HasBarrier()
	{
		for (int i = 1; i < _wayPoints.Length - 1; i++)
		{
			if (_wayPoints[i].GetGameObjects().Count > 0)
				return true;
		}
		return false;
	}

	public GameObject GetBarrier()
	{
		for (int i = 1; i < _wayPoints.Length - 1; i++)
		{
			if (_wayPoints[i].GetGameObjects().Count > 0)
				return _wayPoints[i].GetGameObjects()[0];
		}
		return null;
	}

	/// <summary>
	/// Builds a new collection and leaves this one unchanged.
	/// </summary>
	public PathCollection Reverse()
	{
		WayPoint[] reversed = new WayPoint[_wayPoints.Length];

		for (int i = 0; i < _wayPoints.Length; i++)
		{
			reversed[_wayPoints.Length - 1 - i] = _wayPoints[i];
		}

		return new PathCollection(reversed);
	}

	public void DebugPrint()
	{
		Debug.Log("Print path:");
		for (int i = 0; i < _wayPoints.Length; i++)
		{
			Debug.Log(_wayPoints[i].ToString());
		}
	}

	/// <summary>
	/// Emits a point every `distance` units, starting at the first waypoint. For example, waypoints
	/// (0,0) and (10,0) with distance 4 give (0,0), (4,0), (8,0), leaving 2 units carried over.
	/// When the rest of the segment is shorter than distance, the step heads toward the next
	/// waypoint instead.
	/// </summary>
	public PathErrorData GetPathPoints(int distance)
	{
		PathErrorData result = new PathErrorData();
		result.points = new List<Vector2>();
		result.hideIdx = new List<int>();
		result.showIdx = new List<int>();

		if (_wayPoints.Length == 0)
			return result;

		result.points.Add(_wayPoints[0].GetPosition());
		float availableLength = 0;
		for (int i = 1; i < _wayPoints.Length; i++)
		{
			float length = (_wayPoints[i].GetPosition() - result.points[result.points.Count - 1]).magnitude;

			if (!_wayPoints[i].visible)
			{
				// Records the index of the last emitted point before waypoint i, grouped by
				// waypoint i's visibility.
				result.hideIdx.Add(result.points.Count - 1);
			}
			else
			{
				result.showIdx.Add(result.points.Count - 1);
			}

			availableLength += length;

			while (availableLength >= distance)
			{
				float tl = (_wayPoints[i].GetPosition() - result.points[result.points.Count - 1]).magnitude;
				if (tl >= distance)
				{
					result.points.Add(Vector2.MoveTowards(result.points[result.points.Count - 1], _wayPoints[i].GetPosition(), distance));
				}
				else if (i < _wayPoints.Length - 1)
				{
					result.points.Add(Vector2.MoveTowards(result.points[result.points.Count - 1], _wayPoints[i + 1].GetPosition(), distance));
				}
				availableLength -= distance;
			}

			// Only the first object-bearing waypoint sets errIdx. It stays -1 if there is none.
			if (_wayPoints[i].GetGameObjects().Count > 0 && result.errIdx < 0)
			{
				result.errIdx = result.points.Count - 1;
			}
		}

		return result;
	}
}

public class PathErrorData
{
	public List<Vector2> points = null;

	public List<int> hideIdx = null;
	public List<int> showIdx = null;

	public int errIdx = -1;
};
