/*
 * A node in the path graph. Serialized links and attached objects are copied into runtime lists
 * that PathManager searches, with links made symmetric in both directions. PathManager writes
 * label during searches. Attached objects add cost or block spreading, and only active,
 * non-destroyed ones count.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class WayPoint : MonoBehaviour
{
	[SerializeField]
	public WayPoint[] wayPoints;
	[SerializeField]
	public GameObject[] gameObjects;

	/// <summary>
	/// Runtime adjacency list holding links in both directions. PathManager traverses this, not
	/// wayPoints.
	/// </summary>
	[HideInInspector]
	public List<WayPoint> _wayPoints = new List<WayPoint>();
	[HideInInspector]
	public List<GameObject> _gameObjects = new List<GameObject>();

	public bool transport = false;
	public bool isEmit = false;
	public bool smallBrother = false;
	public bool bigBrother = false;
	public GameObject attachedTransport = null;

	public bool canPass = true;
	public bool visible = true;

	/// <summary>
	/// -1 means unreached. Search labels are set and reset by PathManager.
	/// </summary>
	public int label = -1;

	void Awake()
	{
		if (wayPoints != null)
		{
			for (int i = 0; i < wayPoints.Length; i++)
			{
				if (wayPoints[i] != null)
				{
					wayPoints[i].AddWayPoint(this);
				}
			}
		}

		// Clears this node's own list after linking to its neighbours. Start adds the links back.
		_wayPoints.Clear();
		_gameObjects.Clear();

		if (gameObjects != null)
		{
			foreach (GameObject go in gameObjects)
			{
				_gameObjects.Add(go);
			}
		}
	}

	public bool IsTransportReady()
	{
		return attachedTransport != null;
	}

	// Use this for initialization
	void Start()
	{
		if (wayPoints != null)
		{
			foreach (WayPoint wayPoint in wayPoints)
			{
				if (wayPoint != null)
				{
					if (_wayPoints.IndexOf(wayPoint) < 0)
					{
						_wayPoints.Add(wayPoint);
					}
					wayPoint.AddWayPoint(this);
				}
			}
		}
	}

	/// <summary>
	/// Later checks override earlier colours: small-brother beats big-brother, which beats
	/// transport, which beats blue or red.
	/// </summary>
	void OnDrawGizmos()
	{
		Color lastColor = Gizmos.color;
		if (wayPoints.Length == 0)
			Gizmos.color = Color.red;
		if (wayPoints.Length > 0 && gameObjects.Length > 0)
			Gizmos.color = Color.blue;
		
		if (transport)
			Gizmos.color = Color.green;

		if (bigBrother)
		{
			Gizmos.color = Color.yellow;
		}

		if (smallBrother)
		{
			Gizmos.color = Color.cyan;
		}
		Gizmos.DrawSphere(transform.position, 10);

		Gizmos.color = lastColor;
	}

	void DrawDebugPath()
	{
		if (wayPoints != null)
		{
			for (int i = 0; i < wayPoints.Length; i++)
			{
				if (wayPoints[i] != null)
				{
					Debug.DrawLine(transform.position, wayPoints[i].transform.position, Color.red);
				}
			}
		}
		
		if (gameObjects != null)
		{
			for (int i = 0; i < gameObjects.Length; i++)
			{
				if (gameObjects[i] != null)
				{
					Debug.DrawLine(transform.position, gameObjects[i].transform.position, Color.yellow);
				}
			}
		}
	}
	
	public Vector2 GetPosition()
	{
		return new Vector2(transform.position.x, transform.position.y);
	}

	public void AddWayPoint(WayPoint wayPoint)
	{
		if (_wayPoints.IndexOf(wayPoint) < 0)
		{
			_wayPoints.Add(wayPoint);
		}
	}

	/// <summary>
	/// Replaces the list with its non-null entries, dropping destroyed objects.
	/// </summary>
	public void Clean()
	{
		//cleanup
		List<GameObject> kept = new List<GameObject>();
		foreach (GameObject g in _gameObjects)
		{
			if (g != null)
				kept.Add(g);
		}
		_gameObjects = kept;
	}

	public bool CanPass()
	{
		return canPass;
	}

	/// <summary>
	/// Only active objects are returned. Counts from this drive path costs and barrier checks.
	/// </summary>
	public List<GameObject> GetGameObjects()
	{
		Clean();

		List<GameObject> list = new List<GameObject>();
		foreach (GameObject g in _gameObjects)
		{
			if (g.active)
				list.Add(g);
		}

		return list;
	}

	public void AttachGameObject(GameObject go)
	{
		_gameObjects.Add(go);
	}

	public void DetachGameObject(GameObject go)
	{
		_gameObjects.Remove(go);
	}

	public bool HasGameObject(GameObject go)
	{
		if (_gameObjects != null)
		{
			foreach (GameObject wpGo in _gameObjects)
			{
				if (wpGo == go)
					return true;
			}
		}
		return false;
	}
}
