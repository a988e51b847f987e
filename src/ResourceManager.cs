/*
 * Keeps the player's stock of every resource type of the level: units (registered by the units
 * themselves) and materials (unloaded by units, withdrawn by tasks). Every change sends
 * OnResourceUpdate to the objects that carry a ResourceUpdateListener. The single instance lives
 * in the scene; GetInstance finds it or creates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{
	public enum Types { WORKER, WARRIOR, BROTHER_BIG, BROTHER_SMALL, ENEMY, WOOD }
	public static List<Types> units = new List<Types> { Types.WORKER, Types.WARRIOR, Types.BROTHER_BIG, Types.BROTHER_SMALL, Types.ENEMY };
	public static ResourceManager instance = null;

	public int workersCount = 0;

	private Dictionary<Types, int> stock = new Dictionary<Types, int>();

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static ResourceManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(ResourceManager)) as ResourceManager;
			if (instance == null)
			{
				new GameObject("ResourceManager").AddComponent<ResourceManager>();
			}
		}
		return instance;
	}

	public static string GetIconName(Types type)
	{
		return type.ToString().ToLower() + "_icon";
	}

	public bool IsUnit(Types type)
	{
		return units.Contains(type);
	}

	public int GetCount(Types type)
	{
		int count;
		return stock.TryGetValue(type, out count) ? count : 0;
	}

	public bool HasResource(Types type, int count)
	{
		return GetCount(type) >= count;
	}

	/// <summary>
	/// True when every entry of a cost table is in stock; zero entries always pass.
	/// </summary>
	public bool HasResources(Dictionary<Types, int> resources)
	{
		foreach (KeyValuePair<Types, int> entry in resources)
		{
			if (!HasResource(entry.Key, entry.Value))
			{
				return false;
			}
		}
		return true;
	}

	public void AddResource(Types type, int count)
	{
		stock[type] = GetCount(type) + count;
		UpdateResourcesEvent();
	}

	public void AddResources(Dictionary<Types, int> resources)
	{
		foreach (KeyValuePair<Types, int> entry in resources)
		{
			stock[entry.Key] = GetCount(entry.Key) + entry.Value;
		}
		UpdateResourcesEvent();
	}

	/// <summary>
	/// Subtracts count, never going below zero.
	/// </summary>
	public void RemoveResource(Types type, int count)
	{
		stock[type] = System.Math.Max(0, GetCount(type) - count);
		UpdateResourcesEvent();
	}

	/// <summary>
	/// Withdraws the materials of a task's costs. Unit entries only say how many units must do
	/// the job: the units come back when it ends, so they stay in stock, and
	/// TaskManager.ReturnResources refunds only materials when the task is cancelled.
	/// </summary>
	public void GetResources(Dictionary<Types, int> resources)
	{
		foreach (KeyValuePair<Types, int> entry in resources)
		{
			if (!IsUnit(entry.Key))
			{
				stock[entry.Key] = System.Math.Max(0, GetCount(entry.Key) - entry.Value);
			}
		}
		UpdateResourcesEvent();
	}

	public void UpdateResourcesEvent()
	{
		ResourceUpdateListener[] listeners = FindObjectsOfType(typeof(ResourceUpdateListener)) as ResourceUpdateListener[];
		foreach (ResourceUpdateListener listener in listeners)
		{
			listener.gameObject.SendMessage("OnResourceUpdate", SendMessageOptions.DontRequireReceiver);
		}
	}
}
