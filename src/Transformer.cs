/*
 * Unit container that swaps each arriving worker for a separate transformed unit and can reverse
 * the swap. A FREE task sends the transformed unit back; on completion the hidden worker is
 * restored and the transformed one destroyed. freeHash pairs each transformed unit with its worker
 * between those steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Transformer : UnitContainer {

	public GameObject transformPrefab;
	
	protected List<GameObject> transformPool = new List<GameObject>();
	
	public Hashtable freeHash = new Hashtable();
	
	protected override IEnumerator FreeUnit(GameObject freeUnit) {		
		
		yield return null; // to prevent earlier checks
		
		var clip = GetUnitSlot(freeUnit);
		
		clip.state = ClipSlot.STATE.waiting;
		
		// Takes the oldest transformed unit; the pool must not be empty, or indexing throws.
		GameObject tunit = transformPool[0];
		
		transformPool.Remove(tunit);
		
		// log it for change
		Task task = new Task(gameObject);
		task.needUnit = tunit;
		task.type = Task.FREE;
		task.taskMarker = Resources.Load("UI/Game/TaskMarkerDel") as GameObject;
		TaskManager.GetInstance().AddTask(task);
		
		// Records which hidden worker comes back when this transformed unit's FREE task completes.
		freeHash.Add(tunit, freeUnit);
		
	}
	
	protected override void OnTaskComplete(Task task) {
		base.OnTaskComplete(task);
		if(task.type != 0) {
			
			// finish free
			GameObject unit = task.targetUnit;
			// Only tasks whose target unit was queued by FreeUnit trigger the restore.
			if(freeHash.ContainsKey(unit)) {
				PostFreeUnit(unit);
			}
			
		}
	}
	
	// free unit to initial state (hide)
	private void PostFreeUnit(GameObject unit) {

		GameObject bunit = freeHash[unit] as GameObject;

		freeHash.Remove(unit);
	
		var clip = GetUnitSlot(bunit);
	
		clip.state = ClipSlot.STATE.available;
	
		unitPool.Remove(bunit);
	
		// get from another pool
		TaskManager.GetInstance().UnregisterUnit(unit.GetComponent<AIBehaviour>());
		
		unit.GetComponent<AIBehaviour>().FreePlace();
		
		Destroy(unit);
		
		// add here
		GetComponent<MasterObject>().RemoveUnit(bunit);

		// get resource - call manager
		ResourceManager.GetInstance().AddResource(
			bunit.GetComponent<AIBehaviour>().Type, 1);
		
		// re-register in TManager
		TaskManager.GetInstance().RegisterUnit(bunit.GetComponent<AIBehaviour>());
		
		// ok, setup bunit - show!
		bunit.SetActiveRecursively(true);
		
		// The restored worker first switches to the free state, then idles.
		bunit.GetComponent<AIBehaviour>().AddSubGoals(new Goal[] { new Goal_ChangeState(bunit, AIBehaviour.States.STATE_FREE),
			new Goal_Idle(bunit)});
		
		freeSlots++;
		
		GetComponent<MasterObject>().locked = false;
	}
	
	
	protected override void RegisterUnit(GameObject unit) {
		
		transformPool.Add(CreatePrefab());		

	}
	
	private GameObject CreatePrefab() {
		// Spawned at this building's waypoint with z set to -10, and linked back to this building
		// as both its living and registered building.
		Vector3 position = PathManager.GetInstance().FindGameObjectWayPoint(gameObject).transform.position;
		position.z = -10;
		GameObject px = Instantiate(transformPrefab, position, Quaternion.identity)
			as GameObject;
		
		px.GetComponent<AIBehaviour>().livingBuilding = gameObject;
		
		px.GetComponent<AIBehaviour>().registeredBuilding = gameObject;
		
		return px;
	}
}
