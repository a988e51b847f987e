/*
 * A tutorial step configured from an ini section. LoadStep builds one from the STEP_n settings.
 * Start registers for events from the named targets. Once every target event has arrived and
 * startDelay has run out, Init toggles colliders, activates objects, places an arrow and shows a
 * text box with a face and text. While the box is up, a click on it turns input back on and may
 * complete the game, unless the step closes on a close target's event instead. OnEvent handles
 * both the target events and the close event.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogStep : MonoBehaviour
{
  /// <summary>
  /// Objects whose events must arrive before the step starts; each matching event removes one
  /// entry.
  /// </summary>
  public List<GameObject> targetList = new List<GameObject>();
  public float startDelay;
  public string targetEvent;

  public string targetName;
  /// <summary>
  /// True once no target events are left to wait for; only then does Update count startDelay down.
  /// </summary>
  public bool targetReady = false;

  public GameObject closeTarget;
  public string closeTargetEvent;
  public string closeTargetName;

  public List<GameObject> unlockedObjects = new List<GameObject>();
  public string unlockedObjectsString;

  public GameObject arrowTarget;
  public string arrowTargetString;

  public string text = null;
  public string person = null;

  public List<GameObject> enableColliders = new List<GameObject>();
  public List<GameObject> disableColliders = new List<GameObject>();

  public string enableCollider;
  public string disableCollider;

  public string activate;
  public string complete;
  public string type;

  private GameObject dialog;
    
  void Start()                                            
  {
    // A step with no target name or no target event starts on the delay alone.
    if (targetEvent == null || targetName == null)
    {
      targetReady = true;
    }

    InitTarget();
  }

  //Las condiciones de finalizar se comprueban en GoalContainer e irían mejor ahí.
  public bool IsUnlocked(GameObject go)
  {
    // An object is unlocked when the list is null, when it contains the object, or when the
    // setting is "*". Until Init fills the list, the empty list unlocks nothing except through
    // "*".
    return unlockedObjects == null || unlockedObjects.IndexOf(go) >= 0 || unlockedObjectsString == "*";
  }

  void Update()                                           
  {
    // The startDelay >= 0 test keeps this branch alive until the delay crosses zero, and Init runs
    // in that frame. For a delay of 0, the first frame computes 0 - 0.016 = -0.016, so Init runs
    // at once. The negative delay then sends later frames to the click branch.
    if (targetReady && startDelay >= 0)
    {
      startDelay -= Time.deltaTime;

      if (startDelay <= 0)
      {
        Init();
      }
    }
    else if (dialog != null && Input.GetMouseButtonDown(0))
    {
      // The ray starts far in front of the scene at the cursor's world x,y and points along +z.
      // Only a hit whose transform is the box's root object counts as a click.
      Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      mouse.z = -10000;

      //RaycastHit is a struct and cannot be NULL so use "new RaycastHit()" as an equivalance to null
      RaycastHit hit = new RaycastHit();
      
      var isCollided = Physics.Raycast(mouse, Vector3.forward, out hit) ;
      if (isCollided)
      {
        GameObject hitObject = hit.transform.gameObject;
        if (hitObject == dialog)
        {
          OnMouseDown();
        }
      }
    }
  }

  private void InitTarget()
  {
    // Each name in a comma list adds the object found for it, and names that are not found are
    // dropped. One event is then expected per object found.
    if (!string.IsNullOrEmpty(targetName) && targetName.IndexOf(",") > -1)
    {
      string[] targetNames = targetName.Split(',');
      for (int i = 0; i < targetNames.Length; i++)
      {
        GameObject target = GameObject.Find(targetNames[i]);
        if (target != null)
        {
          Debug.Log(target);
          targetList.Add(target);
        }
      }
    }
    else if (!string.IsNullOrEmpty(targetName))
    {
      GameObject target = GameObject.Find(targetName);
      if (target != null)
      {
        targetList.Add(target);
      }
    }

    // Registers this step with each target's EventDispatcher; targets without one add no listener.
    if (targetList.Count > 0 && targetEvent != null)
    {
      foreach (GameObject target in targetList)
      {
        EventDispatcher dispatcher = target.GetComponent<EventDispatcher>();
        if (dispatcher != null)
        {
          dispatcher.AddEventListener(gameObject);
        }
      }
    }
  }

  private void InitCloseTarget()
  {
    closeTarget = GameObject.Find(closeTargetName);

    if (closeTarget != null && closeTargetEvent != null)
    {
      EventDispatcher dispatcher = closeTarget.GetComponent<EventDispatcher>();
      if (dispatcher != null)
      {
        dispatcher.AddEventListener(gameObject);
      }
    }
  }

  /// <summary>
  /// Unlike GameObject.Find, searches every loaded object, including inactive ones, and returns the
  /// first exact name match or null.
  /// </summary>
  public GameObject Find(string name) 
  {
    GameObject[] objArray = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
    for (int i = 0; i < objArray.Length; i++) {
      if (objArray[i].name == name) {
        return objArray[i];
      }
    }
    return null;
  }

  /// <summary>
  /// An empty name gives an empty list, and empty entries in a comma list are skipped, so "a,,b"
  /// looks up only a and b.
  /// </summary>
  public List<GameObject> GetGameObjectList(string tname)
  {
    List<GameObject> GameObjectList = new List<GameObject>();
    if (string.IsNullOrEmpty(tname))
    {
      return GameObjectList;
    }

    if (tname.IndexOf(",") > -1)
    {
      string[] tnames = tname.Split(',');
      for (int i = 0; i < tnames.Length; i++)
      {
        if (!string.IsNullOrEmpty(tnames[i]))
        {
          GameObject target = Find(tnames[i]);
          if (target != null)
          {
            GameObjectList.Add(target);
          }
        }
      }
    }
    else if (!string.IsNullOrEmpty(tname))
    {
      GameObject target = Find(tname);
      if (target != null)
      {
        GameObjectList.Add(target);
      }
    }
    return GameObjectList;
  }

  /// <summary>
  /// Recurses through all children so the whole hierarchy's colliders switch together.
  /// </summary>
  private void ToggleCollider(GameObject go, bool state)
  {
    if (go != null)
    {
      if (go.collider != null)
      {
        go.collider.enabled = state;
      }

      foreach (Transform child in go.transform)
      {
        ToggleCollider(child.gameObject, state);
      }
    }
  }

  private void Init()
  {
    enableColliders  = GetGameObjectList(enableCollider);
    disableColliders = GetGameObjectList(disableCollider);

    // Disabling runs after enabling, so an object named in both ends with its colliders off.
    foreach (GameObject collider in enableColliders)
    {
      ToggleCollider(collider, true);
    }

    foreach(GameObject collider in disableColliders)
    {
      ToggleCollider(collider, false);
    }

    Vector3 position = new Vector3(0, 0, -999);

    string prefab = "Dialogs/DialogMessage";

    // An unset type counts as left. Any type other than left uses the reverse prefab at x -37; the
    // left prefab sits at x -378, and both sit at y -192 and z -999.
    if (type == null)
    {
      type = "left";
    }

    //POSICIONAMIENTO
    if (type == "left")
    {
      position.x = -378;
      position.y = -192;
      prefab = "Dialogs/DialogMessage";
    }
    else
    {
      position.x = -37;
      position.y = -192;
      prefab = "Dialogs/DialogMessageReverse";
    }

    //ACTIVACIÓN DE ELEMENTOS
    if (!string.IsNullOrEmpty(activate))
    {
      Debug.Log(activate);
      // Activated objects are looked up with Find, so inactive ones match; goal positions are then
      // refreshed through the GoalContainer in the scene.
      List<GameObject> gal = GetGameObjectList(activate);
      foreach (GameObject go in gal)
        {
          Debug.Log(go.name);
          go.active = true;
        }

      GoalContainer gc = FindObjectOfType(typeof(GoalContainer)) as GoalContainer;
      gc.UpdateGoalsPositions(true);
    }

    //ELEMENTOS DESTACADOS
    if (unlockedObjectsString != null)
    {
      // Names that are not found add null entries to the list.
      string[] unlockedObjectName = unlockedObjectsString.Split(',');
      foreach (string s in unlockedObjectName)
      {
        unlockedObjects.Add(GameObject.Find(s));
      }
    }

    //FLECHA
    if (!string.IsNullOrEmpty(arrowTargetString))
    {
      arrowTarget = GameObject.Find(arrowTargetString);

      if (arrowTarget != null)
      {
        Bounds targetBounds = Boundaries.GetBounds(arrowTarget);

        // The arrow sits at the top centre of the target's bounds at z -90.
        Vector3 arrowPosition = new Vector3(targetBounds.center.x, targetBounds.max.y, -90);
        GameObject arrow = Instantiate(Resources.Load("Tutorials/TutorialArrow_2"), arrowPosition, Quaternion.identity) as GameObject;
        arrow.transform.parent = this.transform;
      }
    }

    //CUADRO DE TEXTO
    dialog = Instantiate(Resources.Load(prefab), position, Quaternion.identity) as GameObject;
    dialog.transform.parent = this.transform;

    tk2dSprite spriteComponent      = dialog.transform.FindChild("Face").GetComponent<tk2dSprite>();
    spriteComponent.spriteId     = spriteComponent.GetSpriteIdByName(person);

    tk2dTextMesh component          = dialog.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
    // Backslashes in the text become line breaks, and maxChars is set to the text length so every
    // character fits.
    component.text                  = text.Replace('\\', '\n');
    component.maxChars              = text.Length;
    component.Commit();

    // With both a close target and a close event, the box closes on that event and its click hint
    // is hidden. Otherwise input stays off until the box is clicked.
    if (!string.IsNullOrEmpty(closeTargetName) && !string.IsNullOrEmpty(closeTargetEvent))
    {
      InitCloseTarget();
      dialog.transform.FindChild("ClickToContinue").gameObject.active = false;
    }
    else
    {
      InputManager.GetInstance().enabled = false;
    }
  }

  /// <summary>
  /// Does nothing when a close target was found. Otherwise input comes back, and a complete value
  /// of "true" ends the game.
  /// </summary>
  private void OnMouseDown()                              
  {
    if (!closeTarget)
    {
      InputManager.GetInstance().enabled = true;
      if (complete == "true")
      {
        GoalContainer.GameComplete();
      }
    }
  }

  private void OnEvent(string eventName)                  
  {
    // Each target event drops one entry no matter which object sent it, so three targets need
    // three events. The close event matters only when complete is "true".
    if (eventName == targetEvent && targetList.Count > 0)
    {
      targetList.RemoveAt(0);

      if (targetList.Count == 0)
      {
        targetReady = true;
      }
    }
    else if (eventName == closeTargetEvent && complete == "true")
    {
      GoalContainer.GameComplete();
    }
  }

  /// <summary>
  /// Reads section STEP_&lt;stepIdx&gt;, e.g. STEP_2 for a stepIdx of 2. startDelay is parsed with
  /// the invariant culture, so "0.5" reads the same in every locale. Other missing settings stay
  /// null.
  /// </summary>
  public static DialogStep LoadStep(IniParser parser, int stepIdx)
  {
    GameObject go               = new GameObject();
    string step_id              = "STEP_" + stepIdx;
    DialogStep dialogStep       = go.AddComponent<DialogStep>();

    if (parser.GetSetting(step_id, "startDelay") != null)
      dialogStep.startDelay     = float.Parse(parser.GetSetting(step_id, "startDelay"), System.Globalization.CultureInfo.InvariantCulture);

    dialogStep.targetName       = parser.GetSetting(step_id, "target");
    dialogStep.targetEvent      = parser.GetSetting(step_id, "targetEvent");
    dialogStep.closeTargetName  = parser.GetSetting(step_id, "closeTarget");
    dialogStep.closeTargetEvent = parser.GetSetting(step_id, "closeTargetEvent");
    dialogStep.text             = parser.GetSetting(step_id, "text");
    dialogStep.person           = parser.GetSetting(step_id, "person");
    dialogStep.type             = parser.GetSetting(step_id, "type");

    if (parser.GetSetting(step_id, "unlockedObjects") != null)
      dialogStep.unlockedObjectsString   = parser.GetSetting(step_id, "unlockedObjects");

    dialogStep.enableCollider    = parser.GetSetting(step_id, "enableCollider");
    dialogStep.disableCollider   = parser.GetSetting(step_id, "disableCollider");
    dialogStep.arrowTargetString = parser.GetSetting(step_id, "arrowTarget");
    dialogStep.activate          = parser.GetSetting(step_id, "activate");
    dialogStep.complete          = parser.GetSetting(step_id, "complete");

    return dialogStep;
  }
}
