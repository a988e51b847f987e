/*
 * Implements a goal met by collecting an amount of a resource. OnResourceUpdate compares
 * ResourceManager's count for type against count, shows progress when showCount is set, and
 * completes once the target is reached.
 */
using UnityEngine;

public class GoalResource : BaseGoal {
    public ResourceManager.Types type;
    public int count;
    private int currentCount;
    public bool showCount = true;
    
	// Use this for initialization
	void Start () {
        gameObject.AddComponent<ResourceUpdateListener>();
		OnResourceUpdate();
		
		UpdateTextMesh();
        CreateCollider();
        Init();
	}
    
    // Update is called once per frame
	void Update () {
	}
    
    protected override string GetText() {
        if (showCount) {
            return Description + " (" + currentCount + "/" + count + ")";
        }
        return Description;
    }
    
    void OnResourceUpdate() {
        if (!complete && currentCount != ResourceManager.GetInstance().GetCount(type)) {
            currentCount = ResourceManager.GetInstance().GetCount(type);
            
            // Progress is clamped: a target of 10 with 12 held shows (10/10). After completion,
            // later resource changes are ignored.
            if (currentCount >= count) {
                currentCount = count;
                complete = true;
            }
            
            UpdateTextMesh();
        }
    }
}
