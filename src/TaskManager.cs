/*
 * Keeps the queue of player jobs and hands them to worker units. AddTask checks a clicked target
 * (home buildings, a path from the LivingMain object, resources), reserves its resources and
 * places a marker. Every half second, Update sends the nearest free capable units to a queued task
 * and moves it from tasks to runningTasks once it has enough units. A right-click on a target with
 * a queued or running task cancels it, frees its units and refunds the reserved materials. Units
 * are found at Start or register themselves, and the single instance is reached through
 * GetInstance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TaskManager : MonoBehaviour {

	private static TaskManager instance = null;
	/// <summary>
	/// Jobs still waiting for units; a type 0 task may already hold some assigned units while it
	/// stays here.
	/// </summary>
	private List<Task> tasks;
	/// <summary>
	/// Jobs that have all their units; each got at least one unit in Update before moving here, so
	/// its targetUnits is never null.
	/// </summary>
	private List<Task> runningTasks;
	/// <summary>
	/// Time of the last assignment pass; Update runs a new pass once more than 0.5 seconds have
	/// passed since it.
	/// </summary>
	private float lastCheck;
	/// <summary>
	/// Scratch value holding the assigned unit count of the task being filled in Update.
	/// </summary>
	private int unitCount;
	/// <summary>
	/// Every known worker, filled at Start and kept up by RegisterUnit and UnregisterUnit without
	/// duplicates.
	/// </summary>
	private List<AIBehaviour> unitList = new List<AIBehaviour>();
	
	private void Awake()
	{
		// A second copy destroys its GameObject, so GetInstance keeps returning the first one.
		if (instance != null){
			Destroy(gameObject); 
		}
		else{
			instance = this;
		}
		tasks = new List<Task>();
		runningTasks = new List<Task>();
	}

	/// <summary>
	/// Drops only the first running task whose target is go; nothing happens if none matches.
	/// </summary>
	public void RemoveFromRunningTasks(GameObject go)
	{
		for (int i = 0; i < runningTasks.Count; i++)
		{
			if (runningTasks[i].target == go)
			{
				runningTasks.RemoveAt(i);
				break;
			}
		}
	}
	
	void Start()
	{
		// Picks up units already in the scene; units added later must come through RegisterUnit,
		// which skips duplicates.
		AIBehaviour[] units = FindObjectsOfType(typeof(AIBehaviour)) as AIBehaviour[];
		for (int i = 0; i < units.Length; i++)
		{
			unitList.Add(units[i]);
		}
	}

	public void RegisterUnit(AIBehaviour unit)
	{
		if (unitList.IndexOf(unit) < 0)
		{
			unitList.Add(unit);
		}
	}

	public void UnregisterUnit(AIBehaviour unit)
	{
		if (unitList.IndexOf(unit) > -1)
		{
			unitList.Remove(unit);
		}
	}
	
	public void ForceUpdate()
	{
		// With lastCheck at zero, the next Update runs an assignment pass at once instead of
		// waiting up to half a second.
		lastCheck = 0;
	}
	
	private void Update()
	{
		// Assignment pass. Tasks are tried in queue order, and for each one every capable free
		// unit is sorted nearest first and assigned in turn. A task that is not type 0 needs one
		// unit, while a type 0 task needs GetUnitCount units. With a need of 2, the first unit
		// leaves the task queued (length 1) and the second moves it to runningTasks. Setting check
		// after the move ends all loops, so at most one task moves per pass and the shifted
		// indices are never read.
		if (Time.time - 0.5 > lastCheck)
		{
			//update tasks
			if (tasks.Count > 0)
			{
				//get free units which available for current tasks
				List<AIBehaviour> freeUnitList = new List<AIBehaviour>();
				bool check = false;
				for (int j = 0; j < tasks.Count && !check; j++)
				{
					freeUnitList.Clear();
					for (int i = 0; i < unitList.Count && !check; i++)
					{
						if (UnitCanPerformTask(unitList[i], tasks[j]))
						{
							freeUnitList.Add(unitList[i]);
						}
					}
					
					//sort units by min distasnce to target
					SortListByMinDistance(freeUnitList, tasks[j].target); 
					
					//add units to task
					for (int i = 0; i < freeUnitList.Count && !check; i++)
					{
						// A picked unit drops its current goals and turns busy, so it fails
						// UnitCanPerformTask for later tasks and later passes.
						freeUnitList[i].Terminate();
						freeUnitList[i].State = AIBehaviour.States.STATE_BUSY;
						freeUnitList[i].AddSubGoal(new Goal_Slave(freeUnitList[i].gameObject, tasks[j]));
						tasks[j].AddTargetUnit(freeUnitList[i].gameObject);
					    unitCount = tasks[j].targetUnits.Length;
						// An understaffed type 0 task keeps its units and stays queued; a later
						// pass adds more free units to it.
						if (tasks[j].type == 0 && unitCount != GetUnitCount(tasks[j].target))
						{
							continue;
						}

						runningTasks.Add(tasks[j]);
						tasks.RemoveAt(j);
						check = true;
					}
				}
			}
			lastCheck = Time.time;
		}
		//cancel task
		if (Input.GetMouseButtonDown(1))
		{
			// Right-click cancel searches the queued list first, then the running list. A match
			// notifies the target, clears its marker, unlocks it, refunds type 0 resources and
			// sends its units home as free.
			Ray ray = Camera.main.ScreenPointToRay(UIInputManager.GetInstance().GetMousePosition());
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit))
			{
				GameObject hitObject = hit.transform.gameObject;
				bool check = false;
				foreach (Task task in tasks)
				{
					if (task.target == hitObject)
					{
						check = true;
						hitObject.SendMessage("OnTaskCancelled", task, SendMessageOptions.DontRequireReceiver);
						// Removing while iterating works here only because the loop breaks right
						// after.
						tasks.Remove(task);
						TaskMarker marker = hitObject.GetComponentInChildren<TaskMarker>();
						if (marker != null)
						{
							marker.SendMessage("OnSlaveGot");
						}
						hitObject.GetComponent<MasterObject>().locked = false;
						if (task.type == 0)
						{
							ReturnResources(task);
						}
						// A queued task may have no units yet, unlike a running one.
						if (task.targetUnits != null)
						{
							foreach (GameObject unit in task.targetUnits)
							{
								unit.GetComponent<AIBehaviour>().Terminate();
								unit.GetComponent<AIBehaviour>().AddSubGoals(
									new Goal_ChangeState(unit, AIBehaviour.States.STATE_FREE),
									new Goal_ReturnHome(unit)
								);
							}
							task.target.GetComponent<MasterObject>().ClearUnits();
						}
						break;
					}
				}
				foreach (Task task in runningTasks)
				{
					if (task.target == hitObject)
					{
						hitObject.SendMessage("OnTaskCancelled", task, SendMessageOptions.DontRequireReceiver);
						runningTasks.Remove(task);
						TaskMarker marker = hitObject.GetComponentInChildren<TaskMarker>();
						if (marker != null)
						{
							marker.SendMessage("OnSlaveGot");
						}
						hitObject.GetComponent<MasterObject>().locked = false;
						if (task.type == 0)
						{
							ReturnResources(task);
						}
						foreach (GameObject unit in task.targetUnits)
						{
							unit.GetComponent<AIBehaviour>().Terminate();
							unit.GetComponent<AIBehaviour>().AddSubGoals(
								new Goal_ChangeState(unit, AIBehaviour.States.STATE_FREE),
								new Goal_ReturnHome(unit)
							);
						}
						task.target.GetComponent<MasterObject>().ClearUnits();
						check = true;
						break;
					}
				}
				// Clicking a marked object whose task is in neither list shows a popup saying it
				// cannot be cancelled.
				if (!check)
				{
					TaskMarker marker = hitObject.GetComponentInChildren<TaskMarker>();
					if (marker != null)
					{
						hitObject.GetComponent<Hint>().ShowPopup(iTween.Hash(
							"type", Hint.HintType.TYPE_HEADER,
							"header", "message.error.nocancel"));
					}
				}
			}
		}
	}
	
	private void SortListByMinDistance(List<AIBehaviour> list, GameObject go)
	{
		// Sorts nearest first, using the whole-unit distances of UnitComparer.
		list.Sort(new UnitComparer(go));
	}
	
	/// <summary>
	/// A unit qualifies when it is free and has a living place whose Building is absent or
	/// available. It must also match the task's needUnit if one is set. A named needUnit skips the
	/// type check; otherwise a Resource target accepts only the types in its GetUnitTypes list, and
	/// any other target accepts all units.
	/// </summary>
	private bool UnitCanPerformTask(AIBehaviour unit, Task task)
	{
		if (task.target == null)
		{
			return false;
		}
		
		if (unit != null && unit.State == AIBehaviour.States.STATE_FREE && unit.GetLiving() != null)
		{
			Building building = unit.GetLiving().GetComponent<Building>();
			if (building == null || building.available)
			{
				if (task.needUnit == null || task.needUnit == unit.gameObject)
				{
					if (task.needUnit == unit.gameObject)
					{
						return true;
					}
					Resource res = task.target.GetComponent<Resource>();
					if (res)
					{
						return res.GetUnitTypes().IndexOf(unit.Type) > -1;
					}
					else
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Number of units a type 0 task waits for: the sum of the positive unit-type amounts in the
	/// target's resourceUses, at least 1. For example, 2 of one unit type plus 5 of a material
	/// gives 2, and no unit entries gives 1.
	/// </summary>
	private int GetUnitCount(GameObject target)
	{
		Resource res = target.GetComponent<Resource>();
		if (res != null)
		{
			int unitCount = 0;
			foreach (KeyValuePair<ResourceManager.Types, int> entry in res.resourceUses)
			{
				if (ResourceManager.GetInstance().IsUnit(entry.Key) && entry.Value > 0)
				{
					unitCount += entry.Value;
				}
			}
			if (unitCount > 0)
			{
				return unitCount;
			}
		}
		return 1;
	}
	
	public static TaskManager GetInstance()
	{
		// If no instance exists, spawns the Managers/TaskManager prefab; the spawned copy's Awake
		// sets instance during Instantiate, before this returns.
		if (instance == null)
		{
			Instantiate(Resources.Load("Managers/TaskManager"));
		}
		return instance;
	}

	public bool HaveTaskOnTarget(GameObject go)
	{
		for (int i = 0; i < tasks.Count; i++)
		{
			if (tasks[i].target == go)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool HaveRunningTaskOnTarget(GameObject go)
	{
		for (int i = 0; i < runningTasks.Count; i++)
		{
			if (runningTasks[i].target == go)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True if any registered unit is free, whether or not it could perform a given task.
	/// </summary>
	public bool HaveFreeUnitForAutoPlay()
	{
		foreach (AIBehaviour unit in unitList)
		{
			if (unit.State == AIBehaviour.States.STATE_FREE)
			{
				return true;
			}
		}
		return false;
	}
	
	public int GetTaskCount()
	{
		return tasks.Count;
	}

	public bool AvailablePath(GameObject go)
	{
		// Paths always start at the object named LivingMain; a null path or one with a barrier
		// counts as unreachable.
		PathCollection path = PathManager.GetInstance().FindPath(GameObject.Find("LivingMain"), go);
		if (path != null && !path.HasBarrier())
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Silent check that shows no popups. The target must not be locked, must have no queued or
	/// running task, must have a clear path and, for Resource targets, enough resources. Unlike
	/// CanPerform, it does not check homes.
	/// </summary>
	public bool AvailableForAutoPlay(GameObject go)
	{
		if (go.GetComponent<MasterObject>() != null)
		{
			if (go.GetComponent<MasterObject>().locked)
			{
				return false;
			}
		}
		if (!HaveTaskOnTarget(go) && !HaveRunningTaskOnTarget(go))
		{
			PathCollection path = PathManager.GetInstance().FindPath(GameObject.Find("LivingMain"), go);
			if (path != null && !path.HasBarrier())
			{
				Resource res = go.GetComponent<Resource>();
				if (res != null)
				{
					return ResourceManager.GetInstance().HasResources(res.resourceUses);
                }
				else
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public bool AddTask(GameObject go)
	{
		// A target that already has a queued task gets another one only when it has a MultiTask
		// component; running tasks are not checked here.
		if (!HaveTaskOnTarget(go) || go.GetComponent<MultiTask>() != null)
		{
			if (CanPerform(go))
			{
				Task task = new Task(go);
				ReserveResources(task);
				OnTaskAdd(task);
				tasks.Add(task);
				SoundPlayer.TaskAdded();
				return true;
			}
			else
			{
				SoundPlayer.FailedTask();
			}
		}
		return false;
	}
	
	public bool AddTask(Task task)
	{
		// Precedence makes this (type != 0 and a clear path) or CanPerform. Non-zero types only
		// need a path, while type 0 tasks must pass every check and are the only ones that reserve
		// resources.
		if (task.type != 0 && CheckPath(task.target) || CanPerform(task.target))
		{
			if (task.type == 0)
			{
				ReserveResources(task);
			}
			OnTaskAdd(task);
			tasks.Add(task);
			return true;
		}
		SoundPlayer.GetInstance().PlaySound("impossible_task");
		return false;
	}
	
	public void ReserveResources(Task t)
	{
		GameObject go = t.target;
		Resource res = go.GetComponent<Resource>();
		// Needs a MasterObject on any Resource target. In switchMode nothing is reserved and
		// targetResources stays null, so a later cancel refunds nothing.
		if (res != null && !t.target.GetComponent<MasterObject>().switchMode)
		{
			// Copies the costs, so the refund matches what was taken even if resourceUses changes
			// later.
			t.targetResources = new Dictionary<ResourceManager.Types, int>(res.resourceUses);
			ResourceManager.GetInstance().GetResources(res.resourceUses);
            GameUIAnimations.GetInstance().ReserveResourceAnimation(go, res.resourceUses);
		}
	}
	
	public void ReturnResources(Task t)
	{
		GameObject go = t.target;
		if (t.targetResources != null)
		{
			foreach (KeyValuePair<ResourceManager.Types, int> entry in t.targetResources)
			{
				// Unit-type entries are not added back; only materials are refunded.
				if (!ResourceManager.GetInstance().IsUnit(entry.Key))
				{
					ResourceManager.GetInstance().AddResource(entry.Key, entry.Value);
				}
			}
            GameUIAnimations.GetInstance().ReserveResourceAnimation(go, t.targetResources);
		}
	}
	
	public bool CanPerform(GameObject go)
    {
		// Short-circuit order means only the first failing check shows its message.
		return (CheckLiving(go) && CheckPath(go) && CheckResources(go));
    }

	public bool CheckLiving(GameObject go)
	{
		Resource res = go.GetComponent<Resource>();
		if (res != null)
		{
			foreach (KeyValuePair<ResourceManager.Types, int> entry in res.resourceUses)
			{
				if (ResourceManager.GetInstance().IsUnit(entry.Key) && entry.Value > 0)
				{
					for (int i = 0; i < unitList.Count; i++)
					{
						// Fails when any unit of a needed type lives in a building that is not
						// available; a home without a Building component is always available.
						if (unitList[i].Type == entry.Key && unitList[i].GetLiving() != null && unitList[i].GetLiving().GetComponent<Building>() != null && !unitList[i].GetLiving().GetComponent<Building>().available)
						{
							go.GetComponent<Hint>().ShowMessage("Building on fire!");
							return false;
						}
					}
				}
			}
		}
		return true;
	}
	
	public bool CheckPath(GameObject go)
    {
		PathCollection path = PathManager.GetInstance().FindPath(GameObject.Find("LivingMain"), go);
		if (path == null || path.HasBarrier())
		{
			// When a path exists, the barrier is highlighted and the failing path drawn; a null
			// path only gets the popup.
			if (path != null)
			{
				GameUIAnimations.GetInstance().HighlightError(path.GetBarrier());
			}
			if (path != null) GameUIAnimations.GetInstance().ShowErrorPath(path);
			if (path != null)
			{
				GameUIAnimations.GetInstance().ShowAlertArrow(path.GetBarrier());
			}
			go.GetComponent<Hint>().ShowPopup(iTween.Hash(
				"type", Hint.HintType.TYPE_HEADER, 
				"header", "message.error.nopath"));
			return false;
        }
		return true;
	}
	
	private bool CheckResources(GameObject go)
	{
		Resource res = go.GetComponent<Resource>();
		if (res != null)
		{
			bool hasResource = ResourceManager.GetInstance().HasResources(res.resourceUses);
			if (!hasResource)
			{
				Dictionary<ResourceManager.Types, int> dif = new Dictionary<ResourceManager.Types, int>();
				foreach (KeyValuePair<ResourceManager.Types, int> entry in res.resourceUses)
				{
					if (!ResourceManager.GetInstance().HasResource(entry.Key, entry.Value))
					{
						// The shortfall is stored as a negative number: 3 owned against 5 needed
						// gives -2.
						dif[entry.Key] = ResourceManager.GetInstance().GetCount(entry.Key) - entry.Value;
						HighlightResourceOnMap(entry.Key, go);
					}
				}
				Hashtable header = iTween.Hash(
					"type", Hint.HintType.TYPE_RESOURCE_NEED, 
					"header", "message.error.noresources",
					"resources", dif);
				go.GetComponent<Hint>().ShowPopup(header);
			}
			return hasResource;
		}
		return true;
	}
	
	private void HighlightResourceOnMap(ResourceManager.Types type, GameObject go)
	{
		// Highlights every other Resource on the map that holds the missing type.
		Resource[] res = FindObjectsOfType(typeof(Resource)) as Resource[];
		foreach (Resource r in res)
		{
			if (r.gameObject != go && r.HasResource(type))
			{
				GameUIAnimations.GetInstance().Highlight(r.gameObject);
			}
		}
	}
	
	private void OnTaskAdd(Task task)
	{
		GameObject t = task.target;
		GameObject mark;
		// Uses the task's own marker prefab when set, else the default one.
		if (task.taskMarker == null)
		{
			mark = Instantiate(Resources.Load("UI/Game/TaskMarker")) as GameObject;
		}
		else
		{
			mark = Instantiate(task.taskMarker) as GameObject;
		}
		// The marker takes the target's x and y at a fixed z and is parented to it, so it follows
		// the target and GetComponentInChildren finds it on cancel.
		mark.transform.position = new Vector3(t.transform.position.x, t.transform.position.y, -79);
		mark.transform.parent = t.transform;
		t.GetComponent<Hint>().HidePopupInstantly();
		t.SendMessage("OnTaskAdded", task, SendMessageOptions.DontRequireReceiver);
	}
}
