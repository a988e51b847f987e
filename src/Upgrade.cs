/*
 * Raises a building through levels. Each upgrade task adds a level, widens the target's slot bar
 * and container, loads the next level's data, swaps the visible level_N child and renames the
 * hint. level runs one ahead of the shown level, starting at 2 for level 1, and the object locks
 * once the shown level reaches maxLevel. The upgrade icon turns grey or coloured depending on
 * whether resources cover this object's costs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Upgrade : MonoBehaviour {
	
	private string defaultName;
	
	private int level = 2; //upgradeLevel
	public GameObject target; // what object we upgrade ?
	
	public bool disablePrevious = true;
	
	public int maxLevel = 4;
	
	private Hint hint;
	private tk2dSprite sprite;
	
	public bool useMaxLevelManager = true;
	
	void OnBuild()
	{
		MasterObject mo = GetComponent<MasterObject>();
		
		// A building placed with no upgrade left is locked at once.
		if(!CanUpgrade() && !mo.locked) mo.locked = true;
		
		ResourceManager.GetInstance().UpdateResourcesEvent();
		
	}
	
	private void UpdateSlots(int count) {
		
		// With count 2 after the first upgrade (level 3), clips 0 and 1 are enabled and clips from
		// maxLevel on are hidden. Clip 2 is dimmed or full depending on affordability, and later
		// clips stay at half alpha.
		var clips = target.GetComponentsInChildren<ClipSlot>(true);
		for(int i=0; i < clips.Length; i++) {
			if(i < count) {
				if(clips[i].state == ClipSlot.STATE.disabled) {
					// Enabled clips on a living building start unavailable rather than available.
					if(target.GetComponent<Living>() != null) {
						clips[i].state = ClipSlot.STATE.unavailable;
					} else {
						clips[i].state = ClipSlot.STATE.available;
					}
				}
				clips[i].gameObject.SetActiveRecursively(true);
			}
			else {
				clips[i].state = ClipSlot.STATE.disabled;
				clips[i].gameObject.SetActiveRecursively(true);
			}
				
			
			if(i >= maxLevel) { // while no need, disable
				clips[i].gameObject.SetActiveRecursively(false);
			}
			
			if(i < maxLevel) {
				
				if(i <= level-2) {
					// set default size for maxllevel-2 icons
					clips[i].GetComponent<tk2dSprite>().colorAlpha = 1;
				}
				else if(i == level-1) {
					
					// setup colors
					var rr = GetComponent<Resource>();

					if(!ResourceManager.GetInstance().HasResources(rr.resourceUses)) {
						clips[i].GetComponent<tk2dSprite>().colorAlpha = 0.5f;
						clips[i].upgrade = false;
					} else {
						clips[i].GetComponent<tk2dSprite>().colorAlpha = 1;
						clips[i].upgrade = true;
					}
				}
				else {
					clips[i].GetComponent<tk2dSprite>().colorAlpha = 0.5f;
				}
			}
		}
		
	}
		
	// Use this for initialization
	IEnumerator Start () {
		
		if(useMaxLevelManager)	{
			// A value of -1 keeps the inspector maxLevel. For LivingMain the limit is one higher
			// but capped at 4, so 2 gives 3 and 5 gives 4.
			int ml = BuildingMaxLevelManager.GetInstance().GetMaxLevel(Application.loadedLevelName);
			if(ml > -1) {		
			
				// special case
				if(name == "LivingMain") {
					if(ml > 3) maxLevel = 4;
					else maxLevel = ml+1;
				} else {
					maxLevel = ml;
				}
			}
		}
		
		if(target == null) target = gameObject;
		
		// if no money - lock untill tutorial is completed
		if(!CanUpgrade()) GetComponent<MasterObject>().locked = true;
		
		// The target must have an upgrade child holding a tk2dSprite; ToggleSprite below relies on
		// this field.
		sprite = target.transform.FindChild("upgrade").GetComponent<tk2dSprite>();
		if(maxLevel < 2) {
			sprite.gameObject.SetActiveRecursively(false);
		}
		
		gameObject.AddComponent<ResourceUpdateListener>();
		
		ToggleSprite();
		
		PlaceController placeController = GetComponent<PlaceController>();
		if(placeController == null)
			placeController = gameObject.AddComponent<PlaceController>();
		
		if(transform.parent != null && target == transform.parent.gameObject)
			placeController.parent = true;
		
		yield return null;

		var wp = PathManager.GetInstance().FindGameObjectWayPoint(target);
		wp.AttachGameObject(gameObject);
		
		hint = target.GetComponent<Hint>();
		if(hint != null)
		{
			// store default name
			defaultName = hint.Header;
		}

		// hide children
		if(target.transform.FindChild("level_1") != null) {
			// Only level_1 stays visible at start; the other three children must exist whenever
			// level_1 does.
			target.transform.FindChild("level_2").gameObject.SetActiveRecursively(false);
			target.transform.FindChild("level_3").gameObject.SetActiveRecursively(false);
			target.transform.FindChild("level_4").gameObject.SetActiveRecursively(false);
		}
	}
	
	void OnResourceUpdate() {
		ToggleSprite();
	}
	
	void ToggleSprite() {
		
		// check current color of sprite
		var r = GetComponent<Resource>();
		if(ResourceManager.GetInstance().HasResources(r.resourceUses))
			sprite.spriteId = sprite.GetSpriteIdByName("up_1");
		else
			sprite.spriteId = sprite.GetSpriteIdByName("up_1_bw");
	}
	
	void Update() {
	}
	
	void OnUpgradeButton()
	{
		MasterObject mo = GetComponent<MasterObject>();
		if(!mo.locked) {
			// With autoLock, the object locks only if the task manager accepted the task.
			if(TaskManager.GetInstance().AddTask(gameObject))
			if(mo.autoLock) mo.locked = true;
				
		}
	}
	
	public bool CanUpgrade() {
		// With level 2 and maxLevel 4, 1 < 4 allows upgrading; at level 5, 4 < 4 stops it.
		return level-1 < maxLevel;
	}
	
	void OnProgressStart() {
		
		// The target's container stays off while the upgrade runs and is turned back on in
		// OnTaskComplete.
		if(target.GetComponent<UnitContainer>() != null)
		target.GetComponent<UnitContainer>().enabled = false;
		
		target.gameObject.SendMessage("OnUpgradeStart", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnTaskComplete(Task t) {

		if(t.type != 0) return;
		
		level++;
		UpdateSlots(level-1);
		
		if(target.GetComponent<UnitContainer>() != null) {
			target.GetComponent<UnitContainer>().enabled = true;

			
			target.GetComponent<UnitContainer>().slots++;
			target.GetComponent<UnitContainer>().freeSlots++;
			
			target.GetComponent<MasterObject>().locked = false;
		}
		
		target.BroadcastMessage("OnUpgrade",(level-1), SendMessageOptions.DontRequireReceiver);
		
		// Same test as CanUpgrade. While levels remain, data is loaded from section_level_N, e.g.
		// _level_3 after the first upgrade. At the top, the button is hidden, the object locked
		// and its costs disabled.
		if(level < maxLevel+1) {
			GetComponent<MasterObject>().locked = false;
			
			ResourceLoader.LoadObject( gameObject,
				new IniParser(GetComponent<Resource>().DataFile), GetComponent<Resource>().section+"_level_"+level.ToString());
			
		} else {
			target.transform.FindChild("upgrade").gameObject.SetActiveRecursively(false);
			GetComponent<MasterObject>().locked = true;
			
			GetComponent<Resource>().enabled = false;
		}
		
		// send broadcast for related Data
		GoalCompleter gc = target.GetComponent<GoalCompleter>();
		if(gc != null) {
			gc.complete = true;
		}

		// After reaching level 3, level_1 is hidden if disablePrevious is set and level_2 is
		// shown; both children must exist.
		if(target.transform.FindChild("level_"+(level - 2)) != null && target.transform.FindChild("level_"+(level - 1)) != null) {
		if(disablePrevious)	
		target.transform.FindChild("level_"+(level - 2)).gameObject.SetActiveRecursively(false);

		target.transform.FindChild("level_"+(level-1)).gameObject.SetActiveRecursively(true);
		}
		
		if(hint != null)
		{
			// The header becomes the localized default name plus the shown level, e.g. "(2)".
			hint.Header = Localization._(defaultName)+" ("+(level-1).ToString()+")";
		}
		
		// is there more objects we should upgrade ? :)
		ResourceManager.GetInstance().UpdateResourcesEvent();
		
	}
	
	public int GetCurrentLevel() {
		
		return level-1;
		
	}
}
