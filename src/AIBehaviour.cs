/*
 * Drives one game unit, such as a worker, warrior, brother or enemy, through a GoalBrain that
 * FixedUpdate ticks unless paused. Awake fixes speeds, builds the brain and picks a home building.
 * Start waits two frames, then calls Init when a path home exists or the unit is an enemy;
 * otherwise it queues an idle goal and lets OnPathUpdate retry. Init counts the unit into
 * ResourceManager once and queues its first goals, and OnDestroy takes that count back.
 * LoadResources fills carrying from a Resource, Unload hands it to ResourceManager, the icon_N
 * child sprites show it, and cast messages switch the speed boosts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIBehaviour : MonoBehaviour
{
    /// <summary>
    /// State starts as STATE_BUSY, and Init switches it to STATE_FREE only after GetLiving has
    /// returned a building.
    /// </summary>
    public enum States
    {
        STATE_FREE,
        STATE_BUSY
    }

    public GameObject attachedTransport;
    public WayPoint attachedTransportWayPoint;
    /// <summary>
    /// When set, HaveResources reports true whatever carrying holds.
    /// </summary>
    public bool forceHaveResource;
    /// <summary>
    /// Building whose PlaceController holds this unit's slot. TakePlace sets it, FreePlace releases
    /// the slot, and animation trigger events are forwarded to it.
    /// </summary>
    public GameObject registeredBuilding;
    public GameObject latestProcess;

    public States State = States.STATE_BUSY;
    public ResourceManager.Types Type = ResourceManager.Types.WORKER;

    /// <summary>
    /// Work speed multiplier: 1 normally and 3 while the work speed cast is on.
    /// </summary>
    public float workMul = 1;

    /// <summary>
    /// When false, both diagonal direction helpers fall back to the four-way GetDirection.
    /// </summary>
    public bool useDiagWalk = true;

    public string walkAnimPrefix = "walk";
    public string runAnimPrefix = "run";
    public string runResourceAnimPrefix = "run_m";

    /// <summary>
    /// Workers get 250 in Awake whatever the inspector says. StartSuperSpeed sets twice the base
    /// held in originalSpeed.
    /// </summary>
    public int speed = 200;
    public int walkSpeed = 100;

    /// <summary>
    /// Base speed, captured in Awake after the worker override. Super speed is always computed from
    /// it, so repeated StartSuperSpeed calls give twice the base, not four times.
    /// </summary>
    private int originalSpeed;

    public bool wandering = false;

    /// <summary>
    /// Set by the OnPause and OnResume messages; it only stops brain processing in FixedUpdate.
    /// </summary>
    private bool paused = false;

    /// <summary>
    /// While false, Init does nothing, so the unit is neither counted nor given goals.
    /// </summary>
    public bool available = true;

    #region private_variables

    /// <summary>
    /// Makes Init run at most once, and tells OnDestroy whether this unit was added to the resource
    /// count.
    /// </summary>
    protected bool _initialized = false;

    /// <summary>
    /// Maps resource type to amount. Only entries above zero count as carried, both for
    /// HaveResources and for the icons.
    /// </summary>
    protected Dictionary<ResourceManager.Types, int> carrying = new Dictionary<ResourceManager.Types, int>();
    protected GoalBrain brain;

    public GameObject livingBuilding;

    #endregion
	private GameObject trailEffect;

    void OnPause()
    {
        paused = true;
    }

    void OnResume()
    {
        paused = false;
    }
    
    private bool _visible = true;


    /// <summary>
    /// The setter calls MakeVisible or MakeInvisible only when the value actually changes, so
    /// setting the same value twice does no renderer work.
    /// </summary>
    public bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            if (value!=_visible)
            {
                if (value)
                    MakeVisible();
                else
                    MakeInvisible();
                _visible = value;
            }    
        }
    }

    public void BroadcastGoalMessage(Hashtable message)
    {
        brain.BroadcastMessage(message);
    }

    /// <summary>
    /// Releases this unit's slot in the registered building's PlaceController; does nothing when no
    /// building is registered.
    /// </summary>
    public void FreePlace()
    {
        if (registeredBuilding != null)
        {
            registeredBuilding.GetComponent<PlaceController>().UnregisterUnit(gameObject);
        }

    }

    /// <summary>
    /// Frees any slot held before, so the unit never occupies two buildings. It then registers with
    /// the target's PlaceController, adding one on demand, and returns the place that controller
    /// assigns.
    /// </summary>
    public Vector2 TakePlace(GameObject go)
    {
        FreePlace();


        PlaceController placeController = go.GetComponent<PlaceController>();

        if (placeController == null)
        {
            placeController = go.AddComponent<PlaceController>();
        }

        registeredBuilding = go;
        Vector2 place = placeController.RegisterUnit(gameObject);

        return place;
    }


    void Awake()
    {
        // The worker speeds are set before originalSpeed is read below, so super speed doubles 250
        // rather than the inspector value.
        if (Type == ResourceManager.Types.WORKER)
        {
            speed = 250;
            walkSpeed = 100;
        }

        // Keeps the cast particles off until a speed cast starts.
        if (transform.FindChild("CastEnabled")!=null)
        {
            transform.FindChild("CastEnabled").particleSystem.enableEmission = false;
        }

        State = States.STATE_BUSY;

        originalSpeed = speed;
        
        brain = new GoalBrain(gameObject);

        // if not have path update listener, create
        if (GetComponent<PathUpdateListener>() == null)
        {
            gameObject.AddComponent<PathUpdateListener>();
        }

        // Workers keep an inspector-assigned home and fall back to the main building. The next
        // block gives brothers the main building even when one was assigned.
        if (livingBuilding == null)
        {
            if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.BROTHER_BIG || Type == ResourceManager.Types.BROTHER_SMALL)
            {
                livingBuilding = GetMainBuilding();
            }
        }

        if (Type == ResourceManager.Types.BROTHER_BIG || Type == ResourceManager.Types.BROTHER_SMALL)
        {
            livingBuilding = GetMainBuilding();
        }
    }

    /// <summary>
    /// Runs its checks two frames after this unit starts rather than in its first frame.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        yield return null;

        if (Type == ResourceManager.Types.WORKER)
        {
            // Workers are counted in workersCount here whether or not Init later succeeds.
            ResourceManager.GetInstance().workersCount++;
        }

        // Enemies initialize without a path check. Other units idle until a path to their home
        // exists, and OnPathUpdate calls Init once one appears.
        if (Type == ResourceManager.Types.ENEMY || HavePath())
        {
            Init();
        } else
        {
            AddSubGoal(new Goal_Idle(gameObject));
        }


        if (GetComponent<CastListener>() == null)
        {
            gameObject.AddComponent<CastListener>();
        }

        // Applies any speed casts that are already active to this newly started unit.
        OnVisible ();

    }

    /// <summary>
    /// Forwards sprite animation trigger frames to the registered building, if there is one; a
    /// receiver there is optional.
    /// </summary>
    public void OnTriggerAnimationHandler(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int framenum)
    {
        if (registeredBuilding != null)
        {
            registeredBuilding.BroadcastMessage("OnTriggerAnimation", SendMessageOptions.DontRequireReceiver);
        }
    }

    
    /// <summary>
    /// Adds one unit of Type to ResourceManager. When a home building exists, it frees the unit and
    /// queues goals: brothers wander, while every other unit walks home, takes a place there and
    /// idles. Without a home the unit stays STATE_BUSY and is not registered with TaskManager, yet
    /// _initialized is set, so Init never runs again.
    /// </summary>
    void Init()
    {
        if (available && !_initialized)
        {
            _initialized = true;
            ResourceManager.GetInstance().AddResource(Type, 1);

            if (GetLiving() != null)
            {
                State = States.STATE_FREE;
                if (Type == ResourceManager.Types.BROTHER_BIG || Type == ResourceManager.Types.BROTHER_SMALL)
                {
                    AddSubGoals(new Goal[] 
                    {
                        new Goal_WanderingFree(gameObject)
                    });
                } else
                {
                    AddSubGoals(new Goal[] 
                    {
                        new Goal_FollowTo(gameObject, GetLiving()),
                        new Goal_TakePlace(gameObject, GetLiving()),
                        new Goal_Idle(gameObject)
                    });
                }

                TaskManager.GetInstance().RegisterUnit(this);
            }
        }
    }
    
    /// <summary>
    /// Path changes give a waiting unit another chance to initialize; units already initialized
    /// ignore them.
    /// </summary>
    void OnPathUpdate()
    {
        if (!_initialized)
        {
            if (HavePath())
            {
                Init();
            }
        }

    }
    
    /// <summary>
    /// True when a barrier-free path runs from the waypoint nearest the unit to its home. Warriors
    /// are checked against the main building even when GetLiving would return the barrack.
    /// </summary>
    bool HavePath()
    {
        GameObject living = GetLiving();

        if (Type == ResourceManager.Types.WARRIOR)
        {
            living = GetMainBuilding();
        }

        WayPoint wayPoint = PathManager.GetInstance().GetNearWayPoint(transform.position);
        PathCollection path = PathManager.GetInstance().FindPath(wayPoint, living);

        return path != null && !path.HasBarrier();
    }
    
    void FixedUpdate()
    {
        if (!paused)
        {
            brain.Process();
        }
    }

    void OnDestroy()
    {
        // Only units that Init counted are removed, and only while the ResourceManager instance
        // still exists.
        if (_initialized)
        {
            if (ResourceManager.instance != null)
            {
                ResourceManager.GetInstance().RemoveResource(Type, 1);
            }
        }
    }

    public bool HaveResources()
    {
        if (forceHaveResource)
        {
            return true;
        }

        foreach (KeyValuePair<ResourceManager.Types, int> kvp in carrying)
        {
            if (kvp.Value > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies the object's resourceGive table, then sets every type in ResourceManager.units to 0,
    /// so only non-unit types end up carried. Without a Resource component, carrying is left
    /// unchanged and only the icons are refreshed.
    /// </summary>
    public void LoadResources(GameObject masterObject)
    {
        Resource resource = masterObject.GetComponent<Resource>();
        if (resource != null)
        {
            carrying = new Dictionary<ResourceManager.Types, int>(resource.resourceGive);

            foreach (ResourceManager.Types t in ResourceManager.units)
            {
                carrying[t] = 0;
            }
        }
        UpdateResourceIcons();
    }

    /// <summary>
    /// Looks the main building up by name on every call; returns null when no object called
    /// LivingMain exists.
    /// </summary>
    public GameObject GetMainBuilding()
    {
        return GameObject.Find("LivingMain");
    }

    /// <summary>
    /// Passes carrying to GameUIAnimations at a point 10 units above the unit and adds it to
    /// ResourceManager. Carrying itself is left as is; ClearResources empties it.
    /// </summary>
    public void Unload()
    {

        GameUIAnimations.GetInstance().ReserveResourceAnimationEx(transform.position + Vector3.up * 10f, carrying); 
        ResourceManager.GetInstance().AddResources(carrying);

        SoundPlayer.UnloadResources();
        
        UpdateResourceIcons();
    }

    public void ClearResources()
    {
        carrying.Clear();
        UpdateResourceIcons();
    }

    public bool isAtPosition(Vector2 position)
    {
        return isAtPosition(position, 5);
    }

    /// <summary>
    /// Uses Manhattan distance with a strict bound. From (0,0), a target at (3,1) gives 4 and
    /// counts as reached with the default of 5, while (3,2) gives 5 and does not.
    /// </summary>
    public bool isAtPosition(Vector2 position, int maxDistance)
    {
        float distance = Mathf.Abs(position.x - gameObject.transform.position.x) + Mathf.Abs(position.y - gameObject.transform.position.y);
        return distance < maxDistance;
    }

    /// <summary>
    /// Releases the building slot before stopping the brain.
    /// </summary>
    public void Terminate()
    {
        FreePlace();
        brain.Terminate();
    }

    public void AddSubGoal(Goal g)
    {
        brain.AddSubgoal(g);
    }

    public void AddSubGoals(params Goal[] goals)
    {
        brain.AddSubgoals(goals);
    }

    /// <summary>
    /// Picks at random among the existing clips idle_0 to idle_4. With none, it tries idle_down,
    /// and finally returns idle without checking that it exists.
    /// </summary>
    public string GetIdleAnimation()
    {
        string anim = "idle_";

        List<string> goodAnims = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            if (AnimExists(anim + i))
            {
                goodAnims.Add(anim + i);
            }
        }

        if (goodAnims.Count > 0)
        {
            return goodAnims[Random.Range(0, goodAnims.Count)];
        } else if (AnimExists("idle_down"))
        {
            return "idle_down";
        }

        return "idle";
    }

    /// <summary>
    /// Tries the eight-way name such as walk_right_up, then the reversed form such as
    /// walk_up_right, then the four-way name. It returns the bare anim when no clip matches.
    /// </summary>
    public string GetAnimationForDirection(string anim, Vector2 pos)
    {
        string gotAnim = anim + "_" + GetDirectionDouble(pos);
        string reverseGotAnim = anim + "_" + GetDirectionDoubleReverse(pos);
        string secondGotAnim = anim + "_" + GetDirection(pos);

        if (AnimExists(gotAnim))
        {
            return gotAnim;
        }

        if (AnimExists(reverseGotAnim))
        {
            return reverseGotAnim;
        }

        if (AnimExists(secondGotAnim))
        {
            return secondGotAnim;
        }

        return anim;
    }

    /// <summary>
    /// False when the object has no tk2dAnimatedSprite; otherwise a clip counts as present when its
    /// id is above -1.
    /// </summary>
    public bool AnimExists(string anim)
    {
        tk2dAnimatedSprite sprite = GetComponent<tk2dAnimatedSprite>();

        return sprite != null && sprite.anim.GetClipIdByName(anim) > -1;
    }

    /// <summary>
    /// Same lookup as GetAnimationForDirection, but on another object's sprite, and the four-way
    /// name is returned without checking that it exists.
    /// </summary>
    public string GetAnimationForDirectionEx(GameObject go, string anim, Vector2 pos)
    {
        string gotAnim = anim + "_" + GetDirectionDouble(pos);
        string reverseGotAnim = anim + "_" + GetDirectionDoubleReverse(pos);
        string secondGotAnim = anim + "_" + GetDirection(pos);

        if (AnimExistsEx(go, gotAnim))
        {
            return gotAnim;
        }

        if (AnimExistsEx(go, reverseGotAnim))
        {
            return reverseGotAnim;
        }
        return secondGotAnim;
    }

    public bool AnimExistsEx(GameObject go, string anim)
    {
        tk2dAnimatedSprite sprite = go.GetComponent<tk2dAnimatedSprite>();

        return sprite != null && sprite.anim.GetClipIdByName(anim) > -1;
    }

    public string GetDirectionDouble(Vector2 pos)
    {
        if (!useDiagWalk)
        {
            return GetDirection(pos);
        }

        float x = -transform.position.x + pos.x;
        float y = -transform.position.y + pos.y;

        float angle = Mathf.Atan2(y, x);
        // Shifting by 22.5 degrees centres each 45 degree sector on its direction. Straight up
        // gives 90 + 22.5 = 112.5, sector 2, up. Down-left gives -135 + 22.5 = -112.5, wrapped to
        // 247.5, sector 5, left_down.
        angle = Mathf.Rad2Deg * angle + 22.5f;
        for (; angle < 0; angle += 360);
        for (; angle >= 360; angle %= 360);

        // The angle now lies in [0, 360), so the index runs from 0 to 7.
        int radSection = (int)(angle / 45f);
        string[] directions = new string[] 
        {
            "right", "right_up", "up", "left_up", "left", "left_down", "down", "right_down"
        };

        return directions[radSection];
    }

    /// <summary>
    /// Same sectors as GetDirectionDouble, but diagonals are named vertical-first, such as
    /// up_right.
    /// </summary>
    public string GetDirectionDoubleReverse(Vector2 pos)
    {
        if (!useDiagWalk)
        {
            return GetDirection(pos);
        }
        float x = -transform.position.x + pos.x;
        float y = -transform.position.y + pos.y;

        float angle = Mathf.Atan2(y, x);
        angle = Mathf.Rad2Deg * angle + 22.5f;
        for (; angle < 0; angle += 360);
        for (; angle >= 360; angle %= 360);

        int radSection = (int)(angle / 45f);
        string[] directions = new string[] 
        {
            "right", "up_right", "up", "up_left", "left", "down_left", "down", "down_right"
        };

        return directions[radSection];
    }

    /// <summary>
    /// Four-way direction from the larger axis of the offset. Ties go to the vertical branch, so an
    /// offset of (5,5) gives up and a zero offset gives down.
    /// </summary>
    public string GetDirection(Vector2 pos)
    {
        string ret;
        float x = -transform.position.x + pos.x;
        float y = -transform.position.y + pos.y;
        if (Mathf.Abs(x) > Mathf.Abs(y))
        {
            if (x < 0)
            {
                ret = "left";
            }
            else
            {
                ret = "right";
            }
        }
        else
        {
            if (y > 0)
            {
                ret = "up";
            }
            else
            {
                ret = "down";
            }
        }
        return ret;
    }

    public string GetDirection(Vector3 pos)
    {
        return GetDirection(new Vector2(pos.x, pos.y));
    }

    /// <summary>
    /// An assigned livingBuilding wins. Otherwise only workers and warriors get a fallback, the
    /// main building, with warriors preferring a Barrack when the scene has one; every other type
    /// gets null.
    /// </summary>
    public GameObject GetLiving()
    {
        if (livingBuilding != null)
        {
            return livingBuilding;
        }

        if (Type != ResourceManager.Types.WORKER && Type != ResourceManager.Types.WARRIOR)
        {
            return null;
        }

        GameObject ret = GameObject.Find("LivingMain");

        if (Type == ResourceManager.Types.WARRIOR && GameObject.Find("Barrack") != null)
        {
            ret = GameObject.Find("Barrack");
        }

        return ret;
    }

    /// <summary>
    /// Turns on the cast particles and sets twice the base speed.
    /// </summary>
    public void StartSuperSpeed()
    {
        if (transform.FindChild("CastEnabled") != null)
        {
            transform.FindChild("CastEnabled").particleSystem.enableEmission = true;
        }
        speed = originalSpeed * 2;
    }

    public void StopSuperSpeed()
    {
        if (transform.FindChild("CastEnabled") != null)
        {
            transform.FindChild("CastEnabled").particleSystem.enableEmission = false;
        }

        speed = originalSpeed;
    }

    public void StartWorkSuperSpeed()
    {
        workMul = 3f;
    }

    public void StopWorkSuperSpeed()
    {
        workMul = 1f;
    }

    /// <summary>
    /// Hides icon_0 to icon_4, then shows one icon per carried type starting at icon_1, using the
    /// lowercase type name plus _icon as the sprite name. Two carried types light icon_1 and
    /// icon_2. icon_0 stays hidden, and types beyond the last existing icon get none.
    /// </summary>
    public void UpdateResourceIcons()
    {
        List<ResourceManager.Types> gotResources = new List<ResourceManager.Types>();

        foreach (KeyValuePair<ResourceManager.Types, int> kvp in carrying)
        {
            if (kvp.Value > 0)
            {
                gotResources.Add(kvp.Key);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            Transform icon = transform.FindChild("icon_" + i);
            if (icon != null)
            {
                icon.renderer.enabled = false;
            }
        }

        for (int i = 0; i < gotResources.Count; i++)
        {
            Transform icon = transform.FindChild("icon_" + (i + 1));
            if (icon != null)
            {
                icon.renderer.enabled = true;
                string sprite = gotResources[i].ToString().ToLower() + "_icon";
                icon.GetComponent<tk2dBaseSprite>().spriteId = icon.GetComponent<tk2dBaseSprite>().GetSpriteIdByName(sprite);
            }
        }
    }

    public void MakeVisible()
    {
        // Icons are refreshed after the renderers are turned on, so their visibility matches
        // carrying again.
        Utils.EnableRendererRecursively(gameObject, true);

        UpdateResourceIcons();
    }

    public void MakeInvisible()
    {
        Utils.EnableRendererRecursively(gameObject, false);
    }

    /// <summary>
    /// Worker, warrior and big brother units take the movement cast on enable; small brothers get
    /// no cast speed changes in this class.
    /// </summary>
    public void OnEnable()
    {
        if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.WARRIOR || Type == ResourceManager.Types.BROTHER_BIG)
        {
            if (CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORKER_SPEED))
            {
                StartSuperSpeed();
            }
        }

        UpdateResourceIcons();
    }

    public void OnDisable()
    {
        // Skips cast handling when the CastManager instance is gone.
        if (CastManager.instance == null)
        {
            return;
        }

        if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.WARRIOR || Type == ResourceManager.Types.BROTHER_BIG)
        {
            if (CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORKER_SPEED))
            {
                StopSuperSpeed();
            }
        }
    }

    /// <summary>
    /// Removes both speed casts from worker, warrior and big brother units.
    /// </summary>
    void OnInvisible()
    {
        if (CastManager.instance == null)
        {
            return;
        }

        if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.WARRIOR || Type == ResourceManager.Types.BROTHER_BIG)
        {
            if (CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORKER_SPEED))
            {
                StopSuperSpeed();
            }

            if (CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORK_SPEED))
            {
                StopWorkSuperSpeed();
            }
        }
    }

    /// <summary>
    /// Applies whichever speed casts are active to worker, warrior and big brother units.
    /// </summary>
    void OnVisible()
    {
        if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.WARRIOR || Type == ResourceManager.Types.BROTHER_BIG)
        {
            if (CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORKER_SPEED))
            {
                StartSuperSpeed();
            }

            if (CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORK_SPEED))
            {
                StartWorkSuperSpeed();
            }
        }
    }

    /// <summary>
    /// Applies the cast that just started to worker, warrior and big brother units.
    /// </summary>
    public void OnCastEnable(CastManager.CastType castType)
    {
        if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.WARRIOR || Type == ResourceManager.Types.BROTHER_BIG)
        {
            if (castType == CastManager.CastType.CAST_WORK_SPEED)
            {
                StartWorkSuperSpeed();
            }

            if (castType == CastManager.CastType.CAST_WORKER_SPEED)
            {
                StartSuperSpeed();
            }
        }
    }

    /// <summary>
    /// Reverses OnCastEnable for the cast that ended.
    /// </summary>
    public void OnCastDisable(CastManager.CastType castType)
    {
        if (Type == ResourceManager.Types.WORKER || Type == ResourceManager.Types.WARRIOR || Type == ResourceManager.Types.BROTHER_BIG)
        {
            if (castType == CastManager.CastType.CAST_WORK_SPEED)
            {
                StopWorkSuperSpeed();
            }

            if (castType == CastManager.CastType.CAST_WORKER_SPEED)
            {
                StopSuperSpeed();
            }
        }
    }


}
