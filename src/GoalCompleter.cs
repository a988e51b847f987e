/*
 * Flags a goal step as done when its object receives an OnActionComplete message or is destroyed;
 * GoalComplete polls the flag.
 */
using UnityEngine;

public class GoalCompleter : MonoBehaviour {
	private bool _complete = false;
    public bool complete {
        get { 
            return _complete;
        }
        set {
            _complete = value;
        }
    }
    
    public BaseGoal parentGoal;
    
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        
	}
    
    void OnActionComplete() {
        complete = true;
    }
    
    void OnDestroy() {
        if (!_complete) {
            complete = true;
        }
    }
}
