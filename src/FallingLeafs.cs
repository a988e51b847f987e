/*
 * Spawns a pool of LEAFS_COUNT leaves under this object. Each leaf is a random prefab given a Leaf
 * component, which links back here and moves itself.
 */
using UnityEngine;

public class FallingLeafs : MonoBehaviour {

  public int LEAFS_COUNT = 10;

  protected GameObject[] leafsPool;

  public GameObject[] leafPrefabs;

  void Start () {
    InitializeLeafs();
  }

  private void InitializeLeafs () {
    leafsPool = new GameObject[LEAFS_COUNT];
    for(int i=0; i < LEAFS_COUNT; i++) {
      GameObject go = GameObject.Instantiate(leafPrefabs[Random.Range(0, leafPrefabs.Length)], Vector3.zero, Quaternion.identity) as GameObject;
      go.AddComponent<Leaf>();
      go.transform.parent = transform;
      leafsPool[i] = go;

      go.GetComponent<Leaf>().fallingLeafs = this;
    }
  }

}
