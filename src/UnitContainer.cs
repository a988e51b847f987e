/*
 * Manages a building's worker slots, shown as ClipSlot children that move between disabled,
 * available, waiting and unavailable. Task messages drive it: an added task reserves a slot as
 * waiting, a cancelled one returns it with its worker, and a completed one hides the arriving
 * worker in the pool. freeSlots counts the reservations left. Subclasses hook in through
 * RegisterUnit and FreeUnit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitContainer : MonoBehaviour {
	
	public int _slots = 1;

	public List<GameObject> unitPool = new List<GameObject>();
	
	public int slots {
		get {
			return _slots;
		}
		set {
			// Setting slots through the property re-syncs the clip states; writing _slots directly
			// does not.
			_slots = value;
			UpdateSlots();
		}
	}
	
	public int freeSlots;
	
	public GameObject autoUnit;

	protected virtual void Start () {

		if(GetComponent<MultiTask>() == null) gameObject.AddComponent<MultiTask>();
		if(GetComponent<Resource>() == null) {
			var r = gameObject.AddComponent<Resource>();
			// A Resource added here costs one worker.
			r.resourceUses[ResourceManager.Types.WORKER] = 1;
		}

		freeSlots = slots;
		UpdateSlots();
		
		// get auto-hat
		if(autoUnit) { 
			ClipSlot cs = GetFreeSlot();
			cs.unit = autoUnit;
			// Keying the slot "auto" lets OnTaskAdded's keyed lookup find this same slot.
			cs.key = "auto";
			
			Task task = new Task(gameObject);
			task.targetUnit = autoUnit;
			task.targetData = "auto";
			task.type = Task.SLAVE;
			
			OnTaskAdded(task);
			// The auto unit counts as one worker taken from the resource pool.
			ResourceManager.GetInstance().RemoveResource(ResourceManager.Types.WORKER, 1);
			
			autoUnit.GetComponent<AIBehaviour>().AddSubGoal(new Goal_Slave(autoUnit, task));
		}
		
	}
	
	// makes GUI-bag
	void UpdateSlots() {
		
		// Includes inactive clips. With slots at 2 and four clips, clips 0 and 1 become available
		// if they were disabled, and clips 2 and 3 become disabled.
		var clips = GetComponentsInChildren<ClipSlot>(true);
		for (int i = 0; i < clips.Length; i++) {
			if(i < slots) {
				
				if(clips[i].state == ClipSlot.STATE.disabled)
				clips[i].state = ClipSlot.STATE.available;
				
			} else {
				
				clips[i].state = ClipSlot.STATE.disabled;
				
			}
		}
	}
	
	protected virtual void Update ()
	{
	}
	
	protected ClipSlot GetFreeSlot()
	{
		
		// Searches only active clips and returns the first available one, or null.
		var clips = GetComponentsInChildren<ClipSlot>();
		foreach(var clip in clips) {
			if(clip.state == ClipSlot.STATE.available) {
				return clip;
			}
		}
		
		return null;
	}
	
	// QUICK FIX, for separate data
	protected ClipSlot GetFreeSlot(string key) {
		
		var clips = GetComponentsInChildren<ClipSlot>();
		foreach(var clip in clips) {
			if(clip.state == ClipSlot.STATE.available && clip.key == key) {
				return clip;
			}
		}
		
		return null;
	}
	
	protected ClipSlot GetWaitingSlot() {
		
		var clips = GetComponentsInChildren<ClipSlot>();
		foreach(var clip in clips) {
			if(clip.state == ClipSlot.STATE.waiting) {
				return clip;
			}
		}
		
		return null;
	}
	
	protected ClipSlot GetUnitSlot(GameObject unit) {
		
		var clips = GetComponentsInChildren<ClipSlot>();
		foreach(var clip in clips) {
			if(clip.state == ClipSlot.STATE.waiting || clip.state == ClipSlot.STATE.unavailable) {
				if(clip.unit == unit) {
					return clip;
				}
			}
		}
	
		return null;
	}
	
	private void OnTaskAdded(Task task) {

		// Type 0 tasks are the upgrades that Upgrade handles, and they leave slots untouched.
		if(task.type == 0) return;
		
		// first one
		if(freeSlots > 0 && task.needUnit == null)	 {
			freeSlots--;
			
			// set it to waiting state
			ClipSlot slot = GetFreeSlot(task.targetData);
				
			slot.state = ClipSlot.STATE.waiting;
			slot.unit = null;
		}
	}
	
	private void OnTaskCancelled(Task task) {
		
		if(task.type == 0) return;
		
		if(task.needUnit == null || task.needUnit.GetComponent<AIBehaviour>().Type == ResourceManager.Types.WORKER) {
		
				Debug.Log("Cancelled!");
				
				freeSlots++;
			
				// Frees the first waiting slot found and gives its worker back to the resource
				// count.
				ClipSlot slot = GetWaitingSlot();
			
				slot.state = ClipSlot.STATE.available;
			
				ResourceManager.GetInstance().AddResource(ResourceManager.Types.WORKER, 1); // the worker taken by the slot comes back
			
		}
		
	}
	
	protected virtual void OnTaskComplete(Task task) {
		
		if(task.type == 0) return;
		
		GameObject unit = task.targetUnit;
		if(unit.GetComponent<AIBehaviour>().Type == ResourceManager.Types.WORKER) {
			
		// set new data
		
		unitPool.Add(unit);
		
		// The worker fills the first waiting slot, if any, and is then hidden and taken out of
		// task scheduling until a subclass frees it.
		var clip = GetWaitingSlot();
		
		if(clip != null) {
			clip.state = ClipSlot.STATE.unavailable;
			clip.unit = unit;
		}
		
		TaskManager.GetInstance().UnregisterUnit(unit.GetComponent<AIBehaviour>());
			
		unit.GetComponent<AIBehaviour>().FreePlace();
		
		unit.SetActiveRecursively(false);
			
		RegisterUnit(unit);
		
		}
	}
	
	public void FreeUnitStart(GameObject freeUnit) { // we must start IEnum using start to allow IEnum per Unit
		StartCoroutine(FreeUnit(freeUnit));
	}
	
	protected virtual IEnumerator FreeUnit(GameObject freeUnit) {
		return null;
	}

	protected virtual void RegisterUnit(GameObject unit) {

	}
}
