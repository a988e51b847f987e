/*
 * Finds routes over the WayPoint graph under this object, using labels stored on the waypoints
 * themselves. Every search first resets all labels to -1 through InitWayPoints. It then spreads
 * labels outward from the start and walks back from the end along falling labels, giving a
 * PathCollection or null when the end got no label. Callers may pass GameObjects, which are mapped
 * to the waypoint holding them or the nearest one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PathManager : MonoBehaviour
{
	List<WayPoint> _wayPoints = new List<WayPoint>();
	//only for debug!
	public int cnt;

	public static PathManager instance;

	public List<PathUpdateListener> listeners = new List<PathUpdateListener>();

	void Awake()
	{
		instance = this;

		// Only active child waypoints are collected at startup. Later waypoints are not searched.
		WayPoint[] wayPoints = GetComponentsInChildren<WayPoint>(false);
		foreach (WayPoint wayPoint in wayPoints)
			_wayPoints.Add(wayPoint);
	}

	void Start()
	{

	}

	void Update()
	{
	}

	/// <summary>
	/// Blocks transport waypoints with no attached transport. EnableNotReadyTransportWayPoints
	/// reopens the same set.
	/// </summary>
	public void DisableNotReadyTransportWayPoints()
	{
		foreach (WayPoint wp in _wayPoints)
		{
			if (wp.transport && !wp.IsTransportReady())
			{
				wp.canPass = false;
			}
		}
	}

	public void EnableNotReadyTransportWayPoints()
	{
		foreach (WayPoint wp in _wayPoints)
		{
			if (wp.transport && !wp.IsTransportReady())
			{
				wp.canPass = true;
			}
		}
	}

	public void UpdateEvent()
	{
		foreach (PathUpdateListener listener in listeners)
		{
			if (listener != null)
			{
				listener.gameObject.SendMessage("OnPathUpdate", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Start gets label 0. Each step into a passable neighbour costs 1 plus 100 per active attached
	/// object. For example, a neighbour with one object gets 0 + 1 + 100 = 101.
	/// </summary>
	public PathCollection FindPathDeikstra(WayPoint start, WayPoint end)
	{
		InitWayPoints();

		cnt = 0;

		RecursiveCreateWeights(start, true);

		if (end.label > -1)
		{
			List<WayPoint> list = new List<WayPoint>();
			RecursiveBuildPathDeikstra(end, list);

			WayPoint[] path = new WayPoint[list.Count];
			int i = 0;
			foreach (WayPoint wp in list)
			{
				path[i] = wp;
				++i;
			}

			return new PathCollection(path);
		}
		else
		{
			Debug.Log("Deikstra not found!");
			return null;
		}
	}

	/// <summary>
	/// Puts wp at the front, then moves to the neighbour with the lowest label below wp's. It stops
	/// where no neighbour is lower, which is the start with label 0.
	/// </summary>
	public void RecursiveBuildPathDeikstra(WayPoint wp, List<WayPoint> list)
	{
		list.Insert(0, wp);
		WayPoint min = null;
		//select minimum and build
		foreach (WayPoint node in wp._wayPoints)
		{
			if (min == null && node.label < wp.label && node.label != -1)
				min = node;
			else if (min != null && min.label > node.label && node.label != -1)
				min = node;
		}
		if (min != null)
			RecursiveBuildPathDeikstra(min, list);
	}

	/// <summary>
	/// A node is expanded again whenever its label improves, so labels settle at the cheapest cost
	/// found. Impassable nodes never get a label.
	/// </summary>
	void RecursiveCreateWeights(WayPoint wp, bool start)
	{
		++cnt;

		if (start)
			wp.label = 0;

		List<WayPoint> flist = new List<WayPoint>();

		foreach (WayPoint node in wp._wayPoints)
		{
			if (node.CanPass())
			{
				// The factor of 100 makes routes through objects far costlier than detours.
				int cost = wp.label + 1 + node.GetGameObjects().Count * 100;
				if (node.label == -1 || node.label > cost)
				{
					node.label = cost;
					flist.Add(node);
				}
			}
		}

		foreach (WayPoint node in flist)
			RecursiveCreateWeights(node, false);
	}

	//Avoid obstacles
	public PathCollection FindPathEx(WayPoint start, WayPoint end)
	{
		InitWayPoints();


		RecursiveCreateLabelsEx(start, 0, true);


		if (end.label != -1)
		{
			List<WayPoint> list = new List<WayPoint>();
			RecursiveBuildPathEx(end, list);

			WayPoint[] path = new WayPoint[list.Count];
			int i = 0;
			foreach (WayPoint wp in list)
			{
				path[i] = wp;
				++i;
			}

			return new PathCollection(path);
		}
		else
		{
			return null;
		}
	}

	public PathCollection FindPath(WayPoint start, WayPoint end)
	{
		return FindPathDeikstra(start, end);
	}

	public PathCollection FindPath(GameObject start, GameObject end)
	{
		WayPoint spos = FindGameObjectWayPoint(start);
		WayPoint epos = FindGameObjectWayPoint(end);
		if (spos != null && epos != null)
			return FindPath(spos, epos);
		return null;
	}

	public PathCollection FindPath(WayPoint start, GameObject end)
	{
		WayPoint pos = FindGameObjectWayPoint(end);
		if (pos != null)
		{
			return FindPath(start, pos);
		}
		return null;
	}

	public WayPoint FindGameObjectWayPoint(GameObject go)
	{
		if (go == null)
			return null;

		foreach (WayPoint wp in _wayPoints)
		{
			if (wp.HasGameObject(go))
			{
				return wp;
			}
		}
		return GetNearWayPoint(go.transform.position);
	}

	void RecursiveBuildPath(WayPoint wp, List<WayPoint> list)
	{
		list.Insert(0, wp);
		foreach (WayPoint node in wp._wayPoints)
		{
			if (node.label == wp.label - 1)
			{
				if (list.IndexOf(node) == -1)
				{
					RecursiveBuildPath(node, list);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Two passes: the first accepts only unvisited object-free neighbours one label lower. The
	/// second accepts any such neighbour, so a path is still found when objects cannot be avoided.
	/// </summary>
	void RecursiveBuildPathEx(WayPoint wp, List<WayPoint> list)
	{
		list.Insert(0, wp);
		//hard!
		foreach (WayPoint node in wp._wayPoints)
		{
			if (node.label == wp.label - 1)
			{
				if (list.IndexOf(node) == -1 && node.GetGameObjects().Count == 0)
				{
					RecursiveBuildPathEx(node, list);
					return;
				}
			}
		}

		//soft :-)
		foreach (WayPoint node in wp._wayPoints)
		{
			if (node.label == wp.label - 1)
			{
				if (list.IndexOf(node) == -1)
				{
					RecursiveBuildPathEx(node, list);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Labels are kept only when lower than the stored one. Impassable nodes are labelled but do
	/// not spread.
	/// </summary>
	void RecursiveCreateLabelsEx(WayPoint wp, int label, bool start)
	{
		if (wp.label == -1 || wp.label > label)
		{
			wp.label = label;
			if (wp.CanPass())
			{
				if (wp.GetGameObjects().Count == 0 || start)
				{
					foreach (WayPoint node in wp._wayPoints)
					{
						RecursiveCreateLabelsEx(node, label + 1, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike RecursiveCreateLabelsEx, an equal label also passes the check and re-expands the
	/// node.
	/// </summary>
	void RecursiveCreateLabelsExCont(WayPoint wp, int label, bool start)
	{
		if (wp.label == label || wp.label == -1 || wp.label > label)
		{
			wp.label = label;
			if (wp.CanPass())
			{
				if (wp.GetGameObjects().Count == 0 || start)
				{
					foreach (WayPoint node in wp._wayPoints)
					{
						RecursiveCreateLabelsExCont(node, label + 1, false);
					}
				}
			}
		}
	}

	void RecursiveCreateLabels(WayPoint wp, int label)
	{
		if (wp.label == -1 || wp.label > label)
		{
			wp.label = label;
			if (wp.CanPass())
			{
				foreach (WayPoint node in wp._wayPoints)
				{
					RecursiveCreateLabels(node, label + 1);
				}
			}
		}
	}

	/// <summary>
	/// Must run before each search because labels persist on the waypoints between searches. Also
	/// drops destroyed attached objects.
	/// </summary>
	void InitWayPoints()
	{
		foreach (WayPoint wp in _wayPoints)
		{
			wp.label = -1;
			wp.Clean();
		}
	}
	public WayPoint GetNearWayPoint(Vector2 pos)
	{
		float mindist = float.MaxValue;
		float dist;
		WayPoint wayPoint = null;
		foreach (WayPoint wp in _wayPoints)
		{
			dist = Vector2.Distance(wp.GetPosition(), pos);
			if (dist < mindist)
			{
				wayPoint = wp;
				mindist = dist;
			}
		}
		return wayPoint;
	}

	/// <summary>
	/// Considers only waypoints with exactly one serialized link and no serialized objects. Returns
	/// null if there is none.
	/// </summary>
	public WayPoint GetNearFreeWayPoint(WayPoint wayPoint)
	{
		float mindist = float.MaxValue;
		float dist;
		WayPoint freeWayPoint = null;
		foreach (WayPoint wp in _wayPoints)
		{
			if (wp.wayPoints.Length == 1 && wp.gameObjects.Length == 0)
			{ 	
				dist = Vector2.Distance(wp.GetPosition(), wayPoint.GetPosition());
				if (dist < mindist)
				{
					freeWayPoint = wp;
					mindist = dist;
				}
			}
		}
		return freeWayPoint;
	}

	/// <summary>
	/// Excludes the given waypoint itself, so it returns the closest other one.
	/// </summary>
	public WayPoint GetNearWayPoint(WayPoint wayPoint)
	{
		float mindist = float.MaxValue;
		float dist;
		WayPoint retWayPoint = null;
		foreach (WayPoint wp in _wayPoints)
		{
			if (wp != wayPoint)
			{
				dist = Vector2.Distance(wp.GetPosition(), wayPoint.GetPosition());
				if (dist < mindist)
				{
					retWayPoint = wp;
					mindist = dist;
				}
			}
		}
		return retWayPoint;
	}

	public WayPoint GetNearWayPoint(Vector3 pos)
	{
		return GetNearWayPoint(new Vector2(pos.x, pos.y));
	}

	public static PathManager GetInstance()
	{
		return instance;
	}

}
