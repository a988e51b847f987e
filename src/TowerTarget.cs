/*
 * Gives an object health that hits reduce. At zero it spawns a destruction effect and a wreck
 * linked back to it, then hides itself far away; Restore brings back full health, visibility and
 * the start position.
 */
using UnityEngine;

public class TowerTarget : MonoBehaviour {
	
	public float health = 10;
	
	public float maxHealth;
	public GameObject destroyPrefab;
	
	public Vector3 startPosition;
	
	// Use this for initialization
	void Awake () {
		maxHealth = health;
		startPosition = transform.position;
	}
	
	public void Hit(float power) {
		
		// Hits do nothing while a Building on the same object is still in progress.
		if(GetComponent<Building>() != null && GetComponent<Building>().inProgress) return; // can't attack building not yet builded
		
		health -= power;
		// Without a destroyPrefab, health just keeps falling below zero.
		if(health <= 0 && destroyPrefab != null) {
			
			Instantiate(Resources.Load("Effects/DestroyedTower") as GameObject,
				transform.position + Vector3.back*10, Quaternion.identity);
			
			//hide it
			gameObject.active = false;
			
			GameObject destroyedT = Instantiate(destroyPrefab, transform.position, Quaternion.identity) as GameObject;
			destroyedT.GetComponent<tk2dBaseSprite>().scale = GetComponent<tk2dBaseSprite>().scale;
			destroyedT.GetComponent<DestroyedByTower>().original = this;
			
			transform.position = Vector3.up*10000;
		}
	}
	
	public void Restore() {
		health = maxHealth;
		
		gameObject.active = true;
		transform.position = startPosition;
	}
}
