/*
 * One slot of the "GUI-bag" of a UnitContainer/Upgrade building. Its sprite follows its state
 * (sprites holds a sprite name per STATE; empty names leave the sprite alone). A click on it
 * (OnPointerDown): an affordable next-level slot (upgrade) sends OnUpgradeButton to the Upgrade;
 * an available slot queues a worker job for the container, the worker leaving the free stock as
 * the container's auto unit does; an occupied slot of a Transformer frees its unit.
 */
using UnityEngine;

public class ClipSlot : MonoBehaviour {
	
	public enum STATE {
		disabled,
		available,
		waiting,
		unavailable
	}
	
	public STATE state = STATE.disabled;
	public string key;
	public GameObject unit;
	public bool upgrade = false;
	
	public string[] sprites;
	private bool shown = false;
	private STATE shownState;
	
	void Update() {
		if(!shown || shownState != state) {
			shown = true;
			shownState = state;
			tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
			int i = (int)state;
			if(sprite != null && sprites != null && i < sprites.Length && !string.IsNullOrEmpty(sprites[i])) {
				sprite.spriteId = sprite.GetSpriteIdByName(sprites[i]);
			}
		}
	}
	
	void OnPointerDown() {
		if(upgrade && state == STATE.disabled) {
			Upgrade up = Find<Upgrade>();
			if(up != null) up.SendMessage("OnUpgradeButton");
			return;
		}
		
		UnitContainer container = Find<UnitContainer>();
		if(container == null || !container.enabled) return;
		
		if(state == STATE.available && container.freeSlots > 0 &&
			ResourceManager.GetInstance().HasResource(ResourceManager.Types.WORKER, 1)) {
			Task task = new Task(container.gameObject);
			task.type = Task.SLAVE;
			task.targetData = key;
			if(TaskManager.GetInstance().AddTask(task)) {
				ResourceManager.GetInstance().RemoveResource(ResourceManager.Types.WORKER, 1);
			}
		} else if(state == STATE.unavailable && unit != null && container is Transformer) {
			container.FreeUnitStart(unit);
		}
	}
	
	// nearest component of the type in this object, its parents or their children
	private T Find<T>() where T : Component {
		for(Transform t = transform; t != null; t = t.parent) {
			T c = t.GetComponentInChildren<T>();
			if(c != null) return c;
		}
		return null;
	}
}
