/*
 * Turns a build spot into a building once its action completes. It places a building prefab at the
 * spot, attaches it to the spot's waypoint, and copies scale, data and level cap onto it. The
 * three action handlers share unitPool and builded: the first snapshots the spot's units, the
 * second creates builded, and the third sends the snapshot units to it. GetHintData reports what
 * the prefab would produce.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spot : MonoBehaviour {
	
	public GameObject building;
	
	public int level = 1;
	public int maxLevel = 4;
	
	private WayPoint wp;
	
	public List<GameObject> unitPool = new List<GameObject>();
	
	public Vector3 position;
	public Vector3 alternatePosition;
	public GameObject emitWaypoint;
	
	public GameObject builded;
	
	public ResourceManager.Types resourceType;
	public int resourceCount;
	public bool mirror;
	
	// Use this for initialization
	void Start () {
		wp = PathManager.GetInstance().FindGameObjectWayPoint(gameObject);
	}
	
	void OnTriggerAnimation() {
		
		
	}
	
	void OnPreActionComplete() {
		
		// Copied before unregistering so the units are still known after the PlaceController lets
		// them go.
		unitPool = new List<GameObject>(GetComponent<MasterObject>().GetUnitPool());
		
		// unregister units
		foreach(GameObject bunit in GetComponent<MasterObject>().GetUnitPool()) {
			// turn off unit!
			GetComponent<PlaceController>().UnregisterUnit(bunit);
		}
	}
	
	void OnActionComplete(GameObject unit) {
					
			Vector3 pos = transform.position;
			// The stored position is used only when its x or y is nonzero; a position with only z
			// set falls back to the spot's own position.
			if(position != Vector3.zero)
			if(position.x != 0 || position.y != 0)
			pos = position;
			
			GameObject obj = Instantiate(building, pos, transform.rotation) as GameObject;
			obj.transform.parent = transform.parent;
			#region WP
			wp.AttachGameObject(obj);
			
			#endregion
			
			obj.SendMessage("OnBuild",level, SendMessageOptions.DontRequireReceiver);
			
			if(alternatePosition != Vector3.zero) {
				
				if(emitWaypoint != null)
				alternatePosition = emitWaypoint.transform.position; // for emitter
				
				obj.SendMessage("OnAlternatePosition", iTween.Hash("alternatePosition", alternatePosition ), SendMessageOptions.DontRequireReceiver);
				
				
			}
			
			builded = obj;
			
			if(builded != null) {
				// Data comes from the ini section named section_param of this spot's Resource.
				ResourceLoader.LoadObject(builded,
					new IniParser(GetComponent<Resource>().DataFile), GetComponent<Resource>().section+"_"+GetComponent<Resource>().param);

				builded.GetComponent<tk2dSprite>().scale = GetComponent<tk2dSprite>().scale;
				
				if(builded.GetComponent<Upgrade>() != null) builded.GetComponent<Upgrade>().maxLevel = maxLevel;
				
				// Mirroring flips x only while it is positive, so a spot scale of (1, 1) gives the
				// building (-1, 1, 1).
				if(mirror) // mirroring
				if(builded.GetComponent<tk2dSprite>().scale.x > 0)
				builded.GetComponent<tk2dSprite>().scale = new Vector3(GetComponent<tk2dSprite>().scale.x*-1,
					GetComponent<tk2dSprite>().scale.y, 1);
				
			}
	}
	
	void OnPostActionComplete(GameObject bunit) {
		// Needs builded from OnActionComplete; each snapshot unit is sent to it and the snapshot
		// is then emptied.
		foreach(GameObject u in unitPool) {
			u.GetComponent<AIBehaviour>().TakePlace(builded);
		}
		
		unitPool.Clear();
		
		if(builded != null) {
			
			// The builder stays on as the new container's autoUnit, marked busy, only if it is a
			// worker and more than one worker is counted. UnitContainer.Start then places it in a
			// slot.
			if(builded.GetComponent<UnitContainer>() != null)
			if(bunit.GetComponent<AIBehaviour>().Type == ResourceManager.Types.WORKER) {
			if(ResourceManager.GetInstance().GetCount(ResourceManager.Types.WORKER) > 1) {
				builded.GetComponent<UnitContainer>().autoUnit = bunit;
				bunit.GetComponent<AIBehaviour>().State = AIBehaviour.States.STATE_BUSY;
				
			}		
				
			}
			
		}
	}
	
	void OnDrawGizmos() {
		if(alternatePosition != Vector3.zero)
		Gizmos.DrawSphere(alternatePosition, 10);
	}
	
	// hints get main resources from building in spot - not realy very nice, but ok
	public Dictionary<ResourceManager.Types, int> GetHintData() {
		// Checks the prefab's components in a fixed order and reports only the first match. That
		// is the emitter's type and count, the spot's own resource for permanent emitters, one
		// warrior for a living building named barrack in any letter case, one worker for other
		// living ones, or one of the transformed unit's type.
		Dictionary<ResourceManager.Types, int> dictionary = new Dictionary<ResourceManager.Types, int>();
		
		ResourceEmitter re = building.GetComponent<ResourceEmitter>();
		PermanentResourceEmitter pre = building.GetComponent<PermanentResourceEmitter>();
		Living lb = building.GetComponent<Living>();
		Transformer tr = building.GetComponent<Transformer>();
		
		if(re != null)
		{
			// is emitter
			dictionary[re.Type] = re.Count;
		}
		else if(pre != null)
		{
			dictionary[resourceType] = resourceCount;
		}
		else if(lb != null && building.name.ToLower() == "barrack")
		{
			dictionary[ResourceManager.Types.WARRIOR] = 1;
		}
		else if(lb != null)
		{
			// is living
			dictionary[ResourceManager.Types.WORKER] = 1;
		}
		else if(tr != null)
		{
			dictionary[tr.transformPrefab.GetComponent<AIBehaviour>().Type] = 1;
		}
		
		return dictionary;
	}
}
