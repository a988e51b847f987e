/*
 * Subscribes to every object in the named target list and finishes the step once each of them has
 * dispatched eventName.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DialogListener : BaseDialog
{
	public string target;
	public string eventName;
    
	public List<GameObject> targetGameObjects;

    void Start()
    {
		targetGameObjects = GoalLoader.GetGameObjectList(target);

		// Null entries are skipped; an empty or all-null list finishes the step at once.
		bool isNullAll = true;
		foreach (GameObject item in targetGameObjects)
		{
			if (item != null)
			{
				isNullAll = false;

				if (item.GetComponent<EventDispatcher>() == null)
				{
					item.AddComponent<EventDispatcher>();
				}

				item.GetComponent<EventDispatcher>().AddEventListener(gameObject);
			}
		}

		if (isNullAll)
		{
			Finish();
		}
    }

	void Update()
	{

	}
    
    /// <summary>
    /// The hash carries the event name and its sender. Each matching sender is unsubscribed and
    /// dropped from the list, as is any target destroyed meanwhile, and the step finishes when none
    /// remain.
    /// </summary>
    void OnEventEx(Hashtable hash)
    {
		if ((string)hash["event"] == eventName)
		{
			GameObject item = hash["target"] as GameObject;
			item.GetComponent<EventDispatcher>().RemoveEventListener(gameObject);

			targetGameObjects.Remove(item);
			targetGameObjects.RemoveAll(go => go == null);
			if (targetGameObjects.Count == 0)
			{
				Finish();
			}
		}
    }


    public override bool IsUnlocked(GameObject go)
    {
        return true;
    }
}
