/*
 * A building that produces with its workers: every period seconds each worker inside its
 * UnitContainer adds Count of Type to the stock (so at most Count * level, one worker per slot).
 */
using UnityEngine;

public class ResourceEmitter : MonoBehaviour {
	
	public ResourceManager.Types Type;
	public int Count = 1;
	public float period = 10f;
	
	private float time = 0;
	
	void Update() {
		time += Time.deltaTime;
		if(time < period) return;
		time -= period;
		
		UnitContainer container = GetComponent<UnitContainer>();
		int count = container != null ? container.unitPool.Count * Count : 0;
		if(count > 0) {
			ResourceManager.GetInstance().AddResource(Type, count);
		}
	}
}
