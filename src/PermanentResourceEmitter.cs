/*
 * A building that produces without workers: every period seconds it adds Count of Type per
 * building level to the stock. The level follows the Upgrade (OnUpgrade); Fire disables the
 * component while the building burns, which stops the production.
 */
using UnityEngine;

public class PermanentResourceEmitter : MonoBehaviour {
	
	public ResourceManager.Types Type;
	public int Count = 1;
	public float period = 10f;
	public int level = 1;
	
	private float time = 0;
	
	void Update() {
		time += Time.deltaTime;
		if(time < period) return;
		time -= period;
		
		int count = GetActualEmitCount();
		if(count > 0) {
			ResourceManager.GetInstance().AddResource(Type, count);
		}
	}
	
	void OnUpgrade(int newLevel) {
		level = newLevel;
	}
	
	public int GetActualEmitCount() {
		return Count * level;
	}
	
	public int GetUpgradeEmitCount() {
		return Count * (level + 1);
	}
}
