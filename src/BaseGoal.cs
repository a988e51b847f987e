/*
 * Implements a goal entry in the goals bar. On Awake it attaches a marker sprite. On Start it
 * renders its description into a tk2dTextMesh, ensures a BoxCollider and, one frame later,
 * resolves the _activate name list into Activate. Setting complete swaps the marker sprite and,
 * when true, runs OnComplete: it activates the Activate objects, plays a particle burst, asks the
 * parent GoalContainer to re-lay out the goals, and hides the goal 3 seconds later. Subclasses
 * override GetText and set complete themselves.
 */
using UnityEngine;
using System.Collections;

public class BaseGoal : MonoBehaviour {
    private bool _complete = false;
    public bool complete {
        get {
            return _complete;
        }
        // Every assignment refreshes the marker, but only a true value starts the completion
        // coroutine, and each true assignment starts a new run.
        set {
            _complete = value;
            UpdateCompleteMarker();
            if (_complete) {
                StartCoroutine(OnComplete());
            }
        }
    }
    
    public GameObject[] Links;
    public GameObject[] Activate;
    public string Description = string.Empty;
    
    
	
	// Use this for initialization
	protected virtual void Awake () {
        GameObject goalMarker = Instantiate(Resources.Load("UI/Game/goalMarker")) as GameObject;
        goalMarker.transform.parent = gameObject.transform;
        goalMarker.transform.localPosition = new Vector3(-7, 10, -1);
	}
    
    //ensure goals are always 'inactive' at start
    void OnEnable() {
        // Parks the goal 100 units below its parent until GoalContainer.UpdateGoalsPositions
        // places it.
        transform.localPosition = Vector3.down * 100;
    }
	
	void Start () {
        UpdateTextMesh();
        CreateCollider();
        Init();
	}
    
    protected void Init() {
        StartCoroutine("_Init");
    }
    
    /// <summary>
    /// Waits one frame so objects named in _activate that are created during the first frame can be
    /// found by name.
    /// </summary>
    protected IEnumerator _Init() {
        yield return null;
        
        Activate = GoalLoader.GetGameObjectList(_activate).ToArray();
    }
    
    protected void CreateCollider() {
        if (GetComponent<BoxCollider>() == null) {
            gameObject.AddComponent<BoxCollider>();
        }
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
    
    protected void UpdateTextMesh() {
        tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
        mesh.text = GetText();
        // Sizes the mesh buffer to exactly the current text; GetText is evaluated on each call, so
        // subclasses call this whenever their counts change.
        mesh.maxChars = mesh.text.Length;
        mesh.Commit();
    }
    
    protected virtual string GetText() {
        return Description;
    }
    
    protected IEnumerator OnComplete() {
        foreach (GameObject obj in Activate) {
            obj.SetActiveRecursively(true);
        }
        
        SoundPlayer.GetInstance().PlaySound("gold_ready");
        Bounds goalBounds = Boundaries.GetBounds(gameObject);
        GameObject fx = Instantiate(Resources.Load("Effects/TaskCompletedEmitter")) as GameObject;
        fx.GetComponent<ParticleSystem>().Emit(20);
        // Emitting once and then disabling emission gives a single 20-particle burst instead of a
        // continuous stream.
        fx.GetComponent<ParticleSystem>().enableEmission = false;
        fx.transform.position = new Vector3(goalBounds.center.x, goalBounds.center.y, -2000);
        // Tweened re-layout: the container slides completed goals away and moves the remaining
        // ones to close the gap.
        transform.parent.GetComponent<GoalContainer>().SendMessage("UpdateGoalsPositions", true);
        
        yield return new WaitForSeconds(3);
        
        Destroy(fx);
        Utils.EnableRendererRecursively(gameObject, false);
    }
    
    protected void UpdateCompleteMarker() {
        if (_complete) {
            GetComponentInChildren<tk2dBaseSprite>().spriteId = GetComponentInChildren<tk2dBaseSprite>().GetSpriteIdByName("task_completed");
        }
        else {
            GetComponentInChildren<tk2dBaseSprite>().spriteId = GetComponentInChildren<tk2dBaseSprite>().GetSpriteIdByName("task_point");
        }
    }
    
    void OnPointerEnter() {
        foreach (GameObject link in Links) {
            // Tweens the shader's _Brightness colour to half grey in 0.1 s; pointer exit returns
            // it to zero in 0.2 s.
            iTween.ColorTo(link, iTween.Hash("NamedColorValue", "_Brightness", "color", new Color(0.5f, 0.5f, 0.5f, 0.5f), "time", 0.1f));
        }
    }
    
    void OnPointerExit() {
        foreach (GameObject link in Links) {
            iTween.ColorTo(link, iTween.Hash("NamedColorValue", "_Brightness", "color", new Color(0.0f, 0.0f, 0.0f, 0.0f), "time", 0.2f));
        }
    }
    
    public string _activate;
}
