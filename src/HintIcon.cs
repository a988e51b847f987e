/*
 * Colors one resource count in a hint popup by whether ResourceManager.HasResource(type, count)
 * holds: green when it does, red when it does not. Start adds a ResourceUpdateListener and runs
 * the check once right away.
 */
using UnityEngine;

public class HintIcon : MonoBehaviour {
    public ResourceManager.Types    type;
    public int                      count;
    private tk2dTextMesh            textMesh;
    public bool                     available = true;

	// Use this for initialization
	void Start () {
        textMesh = GetComponentInChildren<tk2dTextMesh>();
        gameObject.AddComponent<ResourceUpdateListener>();

        OnResourceUpdate();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnResourceUpdate() {
        if( textMesh != null ) {
            if( ResourceManager.GetInstance().HasResource(type, count) ) {
                // available starts true, so a count that is affordable keeps the prefab's color
                // until it has gone red once; color and Commit change only on transitions.
                if( available == false ) {
                    available = true;
                    textMesh.color = Color.green;
                    textMesh.Commit();
                }
            } else {
                if( available ) {
                    available = false;
                    textMesh.color = Color.red;
                    textMesh.Commit();
                }
            }
        }
    }
}
