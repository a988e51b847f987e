/*
 * Keeps one persisting record of which cast types are on, and tells every CastListener in the
 * scene when one changes. GetInstance creates the manager from a Resources prefab on first use.
 * Every scene load and every ClearCasts call wipe the flags without sending any messages.
 */
using UnityEngine;
using System.Collections;

public class CastManager : MonoBehaviour
{
	public enum CastType { CAST_WORKER_SPEED, CAST_WORK_SPEED, CAST_RESOURCE_INCREASE }
	public static CastManager instance;

	private Hashtable enabledCasts = new Hashtable();

	void Awake()
	{
		// A second copy destroys itself, so the first instance stays the only one across scene
		// loads.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
		gameObject.transform.parent = null;
	}

	public void ClearCasts()
	{
		enabledCasts.Clear();
	}

	void OnLevelWasLoaded(int level)
	{
		enabledCasts.Clear();
	}

	public static CastManager GetInstance()
	{
		if (instance == null)
		{
			GameObject go = Instantiate(Resources.Load("Managers/CastManager"), Vector3.zero, Quaternion.identity) as GameObject;
			instance = go.GetComponent<CastManager>();
		}

		return instance;
	}

	public void EnableCast(CastType castType)
	{
		if (!IsEnabled(castType))
		{
			enabledCasts[castType] = true;
			// Messages go out only on a real change, so repeated EnableCast calls send nothing;
			// DontRequireReceiver lets a listener lack the handler.
			CastListener[] listeners = FindObjectsOfType(typeof(CastListener)) as CastListener[];
			foreach (CastListener item in listeners)
			{
				item.SendMessage("OnCastEnable", castType, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void DisableCast(CastType castType)
	{
		if (IsEnabled(castType))
		{
			enabledCasts[castType] = false;
			CastListener[] listeners = FindObjectsOfType(typeof(CastListener)) as CastListener[];
			foreach (CastListener item in listeners)
			{
				item.SendMessage("OnCastDisable", castType, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public bool IsEnabled(CastType castType)
	{
		// A type that was never set counts as disabled.
		return enabledCasts.ContainsKey(castType) && (bool)enabledCasts[castType];
	}
}
