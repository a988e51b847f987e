/*
 * Doubles speed and shows a trail while the worker-speed cast is active. It halves speed and
 * removes the trail when that cast ends.
 */
using UnityEngine;

public class Transport : MonoBehaviour
{
	public int speed = 50;
	private GameObject trailEffect = null;

	// Use this for initialization
	void Start()
	{
		// Makes sure a CastListener component is present on this object.
		if (GetComponent<CastListener>() == null)
		{
			gameObject.AddComponent<CastListener>();
		}
	}

	public void OnCastEnable(CastManager.CastType castType)
	{
		if (castType == CastManager.CastType.CAST_WORKER_SPEED)
		{
			StartSuperSpeed();
		}
	}

	public void OnCastDisable(CastManager.CastType castType)
	{
		if (castType == CastManager.CastType.CAST_WORKER_SPEED)
		{
			StopSuperSpeed();
		}
	}


	/// <summary>
	/// Speed is an int, so doubling then halving restores the original value exactly.
	/// </summary>
	public void StartSuperSpeed()
	{
		speed *= 2;
		trailEffect = Instantiate(Resources.Load("Effects/TrailEffect"), Vector3.zero, Quaternion.identity) as GameObject;
		trailEffect.GetComponent<tk2dTrailParent>().targetSprite = GetComponent<tk2dSprite>();
	}

	public void StopSuperSpeed()
	{
		Destroy(trailEffect);
		speed /= 2;
	}
}
