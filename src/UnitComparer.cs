/*
 * Orders units nearest first by 2D distance to a target. Distances are cut to whole units, so 3.2
 * and 3.9 compare equal.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitComparer : IComparer<AIBehaviour>
{
	private GameObject target;
	
	public UnitComparer(GameObject target)
	{
		this.target = target;
	}
	
	public int Compare(AIBehaviour x, AIBehaviour y)
	{
		int i1 = (int)Vector2.Distance(x.transform.position, target.transform.position);
		int i2 = (int)Vector2.Distance(y.transform.position, target.transform.position);
		
		if (i1 > i2)
		{
			return 1;
		}
		else if (i1 < i2)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
