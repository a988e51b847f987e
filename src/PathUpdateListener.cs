/*
 * Registers this component with the PathManager, so it gets OnPathUpdate messages.
 */
using UnityEngine;

public class PathUpdateListener : MonoBehaviour
{
	private bool added = false;
	/// <summary>
	/// Retries every frame until a PathManager exists, so it also works when the manager appears
	/// later.
	/// </summary>
	void Update()
	{
		if (!added)
		{
			Add();
		}
	}

	void Add()
	{
		if (PathManager.GetInstance() != null)
		{
			PathManager.GetInstance().listeners.Add(this);
			added = true;
		}
	}

	/// <summary>
	/// Resets added, so re-enabling registers again.
	/// </summary>
	void OnDisable()
	{
		if (PathManager.GetInstance() != null)
		{
			PathManager.GetInstance().listeners.Remove(this);
		}
		added = false;
	}
}
