/*
 * Holds the data for one job: its target, an optional required unit, the assigned units, a marker
 * prefab and the resources reserved for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Task
{
	public GameObject target;
	public GameObject needUnit;
	public GameObject[] targetUnits;
    public GameObject taskMarker;
	public string targetData = null;
	public int type = 0;
	public const int SLAVE = 1, FREE = 2;
	public Dictionary<ResourceManager.Types, int> targetResources;

	public Task(GameObject target)
	{
		this.target = target;
	}

	public Task(GameObject target, GameObject targetUnit)
	{
		this.target = target;
		this.targetUnit = targetUnit;
	}

	public Task(GameObject target, GameObject targetUnit, string targetData)
	{
		this.target = target;
		this.targetUnit = targetUnit;
		this.targetData = targetData;
	}

	#region Properties

	/// <summary>
	/// Reads the first assigned unit, or null; setting it replaces all assigned units with just
	/// that one.
	/// </summary>
	public GameObject targetUnit
	{
		get
		{
			if (targetUnits != null && targetUnits.Length > 0)
			{
				return targetUnits[0];
			}
			else
			{
				return null;
			}
		}
		set
		{
			targetUnits = new GameObject[1] { value };
		}
	}
	
	/// <summary>
	/// Copies into a new array each time, so adding to a task with no units gives a one-element
	/// array.
	/// </summary>
	public void AddTargetUnit(GameObject unit)
	{
		if (targetUnits == null)
		{
			targetUnits = new GameObject[0];
		}
		List<GameObject> list = new List<GameObject>(targetUnits);
		list.Add(unit);
		targetUnits = list.ToArray();
	}

	#endregion
}
