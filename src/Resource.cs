/*
 * The economy data of a clickable object: what a job on it costs (resourceUses, a second list for
 * hints in resourceUses2), what it yields (resourceGive) and which unit types may work there. The
 * values come from the inspector or code, or from the section of its DataFile ini, loaded in Awake
 * through ResourceLoader.
 */
using UnityEngine;
using System.Collections.Generic;

public class Resource : MonoBehaviour {
	
	public TextAsset DataFile;
	public string section;
	public string param;
	
	public string UsesHeader = "ui.hint.uses";
	public string UsesHeader2 = "ui.hint.uses2";
	public string GiveHeader = "ui.hint.give";
	
	public Dictionary<ResourceManager.Types, int> resourceUses = new Dictionary<ResourceManager.Types, int>();
	public Dictionary<ResourceManager.Types, int> resourceUses2 = new Dictionary<ResourceManager.Types, int>();
	public Dictionary<ResourceManager.Types, int> resourceGive = new Dictionary<ResourceManager.Types, int>();
	
	// unit types that may work here; empty = the unit types in resourceUses, else workers
	public List<ResourceManager.Types> unitTypes = new List<ResourceManager.Types>();
	
	// in switchMode (MasterObject) only this unit type succeeds
	public ResourceManager.Types optimalType = ResourceManager.Types.WORKER;
	
	void Awake() {
		// a copy of a prefab gets lists of its own, so loading or upgrading one never changes another
		resourceUses = new Dictionary<ResourceManager.Types, int>(resourceUses);
		resourceUses2 = new Dictionary<ResourceManager.Types, int>(resourceUses2);
		resourceGive = new Dictionary<ResourceManager.Types, int>(resourceGive);
		unitTypes = new List<ResourceManager.Types>(unitTypes);
		
		if(DataFile != null && !string.IsNullOrEmpty(section)) {
			ResourceLoader.LoadObject(gameObject, new IniParser(DataFile), section);
		}
	}
	
	public List<ResourceManager.Types> GetUnitTypes() {
		if(unitTypes.Count > 0) return unitTypes;
		
		List<ResourceManager.Types> types = new List<ResourceManager.Types>();
		foreach(KeyValuePair<ResourceManager.Types, int> entry in resourceUses) {
			if(entry.Value > 0 && ResourceManager.GetInstance().IsUnit(entry.Key)) {
				types.Add(entry.Key);
			}
		}
		if(types.Count == 0) types.Add(ResourceManager.Types.WORKER);
		return types;
	}
	
	// does the object yield this type?
	public bool HasResource(ResourceManager.Types type) {
		return resourceGive.ContainsKey(type) && resourceGive[type] > 0;
	}
	
	public bool IsUseSomething() {
		return HasPositive(resourceUses);
	}
	
	public bool IsUseSomething2() {
		return HasPositive(resourceUses2);
	}
	
	public bool IsGiveSomething() {
		return HasPositive(resourceGive);
	}
	
	private bool HasPositive(Dictionary<ResourceManager.Types, int> resources) {
		foreach(int count in resources.Values) {
			if(count > 0) return true;
		}
		return false;
	}
}
