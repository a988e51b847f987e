/*
 * Plays by itself. Whenever a unit is free for autoplay or fewer than three tasks exist, it picks
 * one object with a Resource component that TaskManager allows and sends it OnPointerDown, as a
 * click would. Candidates are ranked through a chain of fallbacks, and a timer spaces the
 * attempts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoPlay : MonoBehaviour 
{
	/// <summary>
	/// Countdown in seconds. The first attempt comes 0.3 s after start, and later attempts come at
	/// least 1 s apart.
	/// </summary>
	float time = 0.3f;

	// Use this for initialization
	void Start () 
	{
	
	}

	/// <summary>
	/// True for restoreable objects that also have a TalkingNPC; these are left out of the first
	/// choice.
	/// </summary>
	bool IsShopman(Resource resource)
	{
		if (resource.GetComponent<MasterObject>().restoreable && resource.GetComponent<TalkingNPC>() != null)
			return true;

		return false;
	}

	// Update is called once per frame
	void Update () 
	{
		if (time <= 0)
		{
            // Once the timer has run out, it stays below zero while this check fails, so the check
            // repeats every frame until it passes.
            if (TaskManager.GetInstance().HaveFreeUnitForAutoPlay() || TaskManager.GetInstance().GetTaskCount() < 3)
            {
                Resource[] objs = GameObject.FindObjectsOfType(typeof(Resource)) as Resource[];

                // Every Resource that TaskManager allows for autoplay, in the order
                // FindObjectsOfType returns them.
                List<Resource> buildings = new List<Resource>();

                foreach (Resource r in objs)
                {
                    if (TaskManager.GetInstance().AvailableForAutoPlay(r.gameObject))
                    {
                        buildings.Add(r);
                    }
                }

                // remove free buildings 
                List<Resource> noFreeBuildings = new List<Resource>();
                // First choice: objects that use something and are not a Spot, an Upgrade or a
                // shopman.
                foreach (Resource r in buildings)
                {
                    if (r.GetComponent<Spot>() == null &&
                        r.GetComponent<Upgrade>() == null &&
                        r.IsUseSomething() && !IsShopman(r))
                    {
                        noFreeBuildings.Add(r);
                    }
                }
                // Fallbacks, each tried only while nothing is chosen yet: the object named
                // LivingMain, then the first Spot, the first Living, the first Upgrade, and
                // finally the first candidate of any kind.
                if (noFreeBuildings.Count == 0)
                {
                    foreach (Resource r in buildings)
                    {
                        if (r.name == "LivingMain")
                        {
                            noFreeBuildings.Add(r);
                            break;
                        }
                    }
                }

                if (noFreeBuildings.Count == 0)
                {
                    foreach (Resource r in buildings)
                    {
                        if (r.GetComponent<Spot>() != null)
                        {
                            noFreeBuildings.Add(r);
                            break;
                        }
                    }
                }

                // no free buildings try get living
                if (noFreeBuildings.Count == 0)
                {
                    foreach (Resource r in buildings)
                    {
                        if (r.GetComponent<Living>() != null && noFreeBuildings.IndexOf(r) < 0)
                        {
                            noFreeBuildings.Add(r);
                            break;
                        }
                    }
                }

                // get upgrades if no buildings
                if (noFreeBuildings.Count == 0)
                {
                    foreach (Resource r in buildings)
                    {
                        if (r.GetComponent<Upgrade>() != null && noFreeBuildings.IndexOf(r) < 0)
                        {
                            noFreeBuildings.Add(r);
                            break;
                        }
                    }
                }

                // get first building in array, to avoid situation when no choose any building
                if (noFreeBuildings.Count == 0)
                {
                    foreach (Resource r in buildings)
                    {
                        if (noFreeBuildings.IndexOf(r) < 0)
                        {
                            noFreeBuildings.Add(r);
                            break;
                        }
                    }
                }

                // Only the first chosen object is clicked. When no candidate exists, nothing is
                // sent.
                if (noFreeBuildings.Count > 0)
                {
                    // always first click
                    noFreeBuildings[0].gameObject.SendMessage("OnPointerDown");
                }

			    // The timer is reset after every attempt, even one that clicked nothing.
			    time = 1.0f;
            } else
            {
                time -= Time.deltaTime;
            }

		} else
		{
			time -= Time.deltaTime;
		}
	}
}
