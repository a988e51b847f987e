/*
 * The clickable target of a job. A left click (OnPointerDown) queues it with TaskManager unless it
 * is locked; autoLock locks it once queued. The units sent there gather in its pool (the first of
 * each job leads: progress bar, load, completion messages) and run the goals GetGoals hands out. A
 * restoreable object is locked after each completed job and comes back after restoreTime with
 * OnActionReady.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MasterObject : MonoBehaviour {
	
	public bool locked = false;
	public bool autoLock = true;
	
	public bool restoreable = false;
	public float restoreTime = 10f;
	
	// quest object: units play success/fail, only Resource.optimalType completes it
	public bool switchMode = false;
	
	// seconds of work for one unit
	public float workTime = 3f;
	// the unit is spent by the job
	public bool destroyUnit = false;
	
	public string interactAnim = "";
	
	public bool showProgressBar = true;
	public string roundBarIcon = "";
	public bool useProgressOffset = false;
	public Vector3 progressOffset;
	
	private List<GameObject> units = new List<GameObject>();
	
	void Awake() {
		units = new List<GameObject>();
	}
	
	// units a normal job waits for: the unit amounts of its costs, at least one (as TaskManager counts them)
	public int needUnitCount {
		get {
			int count = 0;
			Resource res = GetComponent<Resource>();
			if(res != null) {
				foreach(KeyValuePair<ResourceManager.Types, int> entry in res.resourceUses) {
					if(entry.Value > 0 && ResourceManager.GetInstance().IsUnit(entry.Key)) {
						count += entry.Value;
					}
				}
			}
			return count > 0 ? count : 1;
		}
	}
	
	void OnPointerDown() {
		// a click on the work under way speeds it up (Goal_Progress)
		foreach(GameObject unit in GetUnitPool()) {
			unit.GetComponent<AIBehaviour>().BroadcastGoalMessage(iTween.Hash("click_to_speed", true));
		}
		if(locked) return;
		if(TaskManager.GetInstance().AddTask(gameObject) && autoLock) {
			locked = true;
		}
	}
	
	public Goal[] GetGoals(GameObject unit, Task task) {
		List<Goal> goals = new List<Goal>();
		if(switchMode) {
			goals.Add(new Goal_ProgressQuest(unit, gameObject));
		} else if(task.type == 0) {
			goals.Add(new Goal_Progress(unit, gameObject, workTime));
		}
		Resource res = GetComponent<Resource>();
		if(res != null && res.IsGiveSomething()) {
			goals.Add(new Goal_Grab(unit, gameObject));
		}
		if(destroyUnit) {
			goals.Add(new Goal_Destroy(unit));
		}
		return goals.ToArray();
	}
	
	public void AddUnit(GameObject unit) {
		if(!units.Contains(unit)) units.Add(unit);
	}
	
	public void RemoveUnit(GameObject unit) {
		units.Remove(unit);
	}
	
	public void ClearUnits() {
		units.Clear();
	}
	
	public int GetUnitCount() {
		return GetUnitPool().Count;
	}
	
	public List<GameObject> GetUnitPool() {
		for(int i = units.Count - 1; i >= 0; i--) {
			if(units[i] == null) units.RemoveAt(i);
		}
		return units;
	}
	
	// the first unit of each job's group in the pool leads; a unit outside the pool (slot jobs) leads its own job
	public bool IsFirstUnit(GameObject unit) {
		int index = GetUnitPool().IndexOf(unit);
		return index < 0 || index % needUnitCount == 0;
	}
	
	void OnTaskComplete(Task task) {
		if(task.type == 0) foreach(GameObject unit in task.targetUnits) units.Remove(unit);
	}
	
	void OnActionComplete() {
		if(restoreable) StartCoroutine(Restore());
	}
	
	IEnumerator Restore() {
		locked = true;
		yield return new WaitForSeconds(restoreTime);
		locked = false;
		gameObject.SendMessage("OnActionReady", SendMessageOptions.DontRequireReceiver);
	}
}
