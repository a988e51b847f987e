/*
 * Implements a goal completed by a set of GoalCompleter components. It polls them every half
 * second and becomes complete once all are done or gone; a goal with no completers is complete at
 * start. It then runs the same text, collider and Init steps as the base goal.
 */
using UnityEngine;

public class GoalComplete : BaseGoal {
    public GoalCompleter[] goalCompleters;
    private float lastCheck = 0;
    private int count = 0;
    private int completedCount = 0;
    // Use this for initialization
	void Start () {
        foreach (GoalCompleter gc in goalCompleters) {
            gc.parentGoal = this;
        }
        
        if (goalCompleters != null && goalCompleters.Length > 0) {        
            count = goalCompleters.Length;
            completedCount = GetCompletedCount();
        }
        else {
            complete = true;
        }
        
        UpdateTextMesh();
        CreateCollider();
        Init();
	}
    
    protected override void Awake() {
        base.Awake();
    }
    
    /// <summary>
    /// Called by name from GoalContainer; restores count from the length of the completer array.
    /// </summary>
    void UpdateCountBugFix() {
        if (goalCompleters != null && goalCompleters.Length > 0) {
            count = goalCompleters.Length;
        }
    }
    
    int GetCompletedCount() {
        int n = 0;
        foreach (GoalCompleter gc in goalCompleters) {
            // Null or destroyed completers count as done, so destroying a target object still
            // advances the goal.
            if (gc == null || gc.gameObject == null || gc.complete) {
                n++;
            }
        }
        
        return n;
    }
    
	// Update is called once per frame
	void Update () {
        if (Time.time - lastCheck > 0.5) {
            lastCheck = Time.time;
            
            if (!complete) {
                completedCount = GetCompletedCount();
                if (completedCount == count) {
                    complete = true;
                }

                UpdateTextMesh();
            }
        }
	}
    
    protected override string GetText() {
        if (count > 1) {
            // Example: 3 completers with 1 done gives "Description (1/3)"; a goal with a single
            // completer shows only the description.
            return Description + " (" + completedCount + "/" + count + ")";        
        }
        return Description;
    }
}
