/*
 * Hands out the places where units stand at an object: rows of perRow places, spacing apart,
 * filled from the middle outwards, around the object (or its parent when parent is set) plus
 * offset. A unit keeps its place until it is unregistered; freed places are given out first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaceController : MonoBehaviour {
	
	public bool parent = false;
	public Vector3 offset;
	public float spacing = 40f;
	public int perRow = 5;
	
	private List<GameObject> places = new List<GameObject>();
	
	void Awake() {
		places = new List<GameObject>();
	}
	
	public Vector2 RegisterUnit(GameObject unit) {
		int free = -1;
		for(int i = 0; i < places.Count; i++) {
			if(places[i] == unit) return GetPlace(i);
			if(free < 0 && places[i] == null) free = i;
		}
		if(free < 0) {
			free = places.Count;
			places.Add(unit);
		} else {
			places[free] = unit;
		}
		return GetPlace(free);
	}
	
	public void UnregisterUnit(GameObject unit) {
		int i = places.IndexOf(unit);
		if(i >= 0) places[i] = null;
	}
	
	private Vector2 GetPlace(int index) {
		Transform center = (parent && transform.parent != null) ? transform.parent : transform;
		int row = index / perRow;
		int column = index % perRow;
		// 0, +1, -1, +2, -2...: the first unit stands in the middle
		float side = (column % 2 == 1) ? 1 : -1;
		float x = center.position.x + offset.x + (column + 1) / 2 * side * spacing;
		float y = center.position.y + offset.y - row * spacing / 2f;
		return new Vector2(x, y);
	}
}
