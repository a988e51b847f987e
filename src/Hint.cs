/*
 * Shows a popup above a game object while the pointer rests on it, and builds the popup's contents
 * from components on the same object. Pointer enter arms showDelay. Update counts it down and
 * calls ShowPopup, which turns DefaultType into an options Hashtable, spawns the PopupHint prefab,
 * fills it through InitializePopup and the block helpers, moves it to fit the screen and fades it
 * in. Every step shares the single popup field: each helper parents its block to it, so it must
 * hold the new popup before any block is created.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Hint : MonoBehaviour {
    public enum HintType {
        TYPE_RESOURCE,
        TYPE_RESOURCE_NEED,
        TYPE_BUILDING_RESOURCE_EMITTER,
        TYPE_BUILDING_PERMANENT_RESOURCE_EMITTER,
        TYPE_HEADER,
        TYPE_MESSAGE,
        TYPE_SPOT,
        TYPE_MAIN_BUILDING,
        TYPE_TRANSFORMER,
        TYPE_MAP_LEVEL,
    };

    /* You are not supposed to change Header because it's always changed from inspector.
     * However, you can run script which will override header from inspector. */
    public string       Header = "HEADER";
    /// <summary>
    /// Only the parameterless ShowPopup reads this; callers that pass their own options put the
    /// type in the Hashtable instead.
    /// </summary>
    public HintType     DefaultType;
    /// <summary>
    /// The one popup this component owns. It is instantiated as a root object rather than a child,
    /// so it outlives this object unless OnDisable or OnDestroy removes it.
    /// </summary>
    private GameObject  popup;
    /// <summary>
    /// Seconds left before the popup appears; zero or less means nothing is pending. Update counts
    /// down any positive value, so a value set in the inspector also shows the popup once after
    /// that delay.
    /// </summary>
    public float        showDelay;

    /// <summary>
    /// Adds MouseOverHighlight when it is missing, so every hinted object also brightens under the
    /// pointer.
    /// </summary>
    void Start() {
        if (GetComponent<MouseOverHighlight>() == null) {
            gameObject.AddComponent<MouseOverHighlight>();
        }
    }

    /// <summary>
    /// Calls ShowPopup on the frame the countdown crosses zero; at 60 fps the 0.2 s hover delay
    /// lasts about 12 frames. Any call that resets showDelay to 0 stops it before it fires.
    /// </summary>
    void Update() {
        if (showDelay > 0) {
            showDelay -= Time.deltaTime;
            if (showDelay <= 0) {
                ShowPopup();
            }
        }
    }

    /// <summary>
    /// Arms the hover delay; leaving or clicking before 0.2 s have passed cancels it.
    /// </summary>
    void OnPointerEnter() {
        showDelay = 0.2f;
    }

    /// <summary>
    /// Cancels a pending show and fades out any visible popup.
    /// </summary>
    void OnPointerExit() {
        showDelay = 0.0f;
        HidePopup();
    }

    /// <summary>
    /// Only cancels a pending show; a popup that is already visible stays until the pointer leaves.
    /// </summary>
    void OnPointerDown() {
        showDelay = 0.0f;
    }
    
    public void ShowPopup() {
        ShowPopup( GenerateDefaultOptions() );
    }

    /// <summary>
    /// Packs the data each HintType needs into an iTween.Hash of alternating keys and values, which
    /// InitializePopup later reads back by key.
    /// </summary>
    Hashtable GenerateDefaultOptions() {
        switch( DefaultType ) {
            case HintType.TYPE_RESOURCE:
                return iTween.Hash( "type", DefaultType, "header", Header, "resource", GetComponent<Resource>() );

            case HintType.TYPE_HEADER:
                return iTween.Hash( "type", DefaultType, "header", Header );

            case HintType.TYPE_SPOT:
                return iTween.Hash("type", DefaultType, "header", Header, "resource", GetComponent<Resource>(), "spot", GetComponent<Spot>().GetHintData());

            case HintType.TYPE_MAIN_BUILDING:
                return iTween.Hash("type", DefaultType, "header", Header, "upgrade", GetComponent<Upgrade>(), "resource", GetComponent<Resource>(), "subheader1", "ui.text.peoples", "subheader2", "ui.text.freepeoples");

            case HintType.TYPE_BUILDING_RESOURCE_EMITTER:
                return iTween.Hash("type", DefaultType, "header", Header, "upgrade", GetComponent<Upgrade>(), "resource", GetComponent<Resource>(), "emitter", GetComponent<ResourceEmitter>());

            case HintType.TYPE_BUILDING_PERMANENT_RESOURCE_EMITTER:
                return iTween.Hash("type", DefaultType, "header", Header, "upgrade", GetComponent<Upgrade>(), "resource", GetComponent<Resource>(), "emitter", GetComponent<PermanentResourceEmitter>());

            case HintType.TYPE_TRANSFORMER:
                return iTween.Hash("type", DefaultType, "header", Header, "upgrade", GetComponent<Upgrade>(), "resource", GetComponent<Resource>(), "transformer", GetComponent<Transformer>());

            // The object's name must be a level number counted from 1: a name of "3" asks
            // OrderLevelManager for the level at index 2. A non-numeric name makes int.Parse throw
            // a FormatException.
            case HintType.TYPE_MAP_LEVEL:
                int timeToDisplay = -1;
                int levelNumber = int.Parse( gameObject.name );
                string levelName = OrderLevelManager.GetInstance().GetLevelAt( levelNumber - 1 );
                if( DataStorage.GetInstance().GetBool(levelName + "_passed", false) ) {
                    timeToDisplay = TimeManager.GetBestLevelResult( levelName );
                }

                string award = TimeManager.GetAwardForLevel( levelName );
                return iTween.Hash("type", DefaultType, "header", Localization.GetInstance().GetString("ui.map.level") + " " + levelNumber.ToString(),
                            "besttime", timeToDisplay, "award", award );
        }

        // TYPE_RESOURCE_NEED and TYPE_MESSAGE reach this line because only a caller can supply
        // their data, so they fall back to a header-only popup.
        return iTween.Hash( "type", HintType.TYPE_HEADER, "header", Header );
    }

    /// <summary>
    /// Replaces any current popup with one built from options. A caller can pass "timeout" as a
    /// boxed float to hide the popup automatically; a boxed int or double there makes the (float)
    /// unbox throw an InvalidCastException.
    /// </summary>
    public void ShowPopup(Hashtable options) {
        // Clears a pending hover show so Update does not rebuild the popup right after a direct
        // call.
        showDelay = 0f;
        HidePopupInstantly();

        Bounds bounds = Boundaries.GetRenderBounds(gameObject);

        // When the render bounds have zero height, the object's own position serves as their
        // center.
        if (bounds.size.y == 0) {
            bounds.center = transform.position;
        }

        // The popup starts at the top edge of the bounds, horizontally on the object's pivot, at a
        // fixed z of -1000.
        Vector3 spawnPosition = new Vector3(transform.position.x, bounds.center.y + bounds.size.y / 2f, -1000f);
        bool useProgressOffset = gameObject.GetComponent<MasterObject>() != null ? gameObject.GetComponent<MasterObject>().useProgressOffset : false;

        popup = Instantiate(Resources.Load("UI/Game/Popup/PopupHint"), spawnPosition, Quaternion.identity) as GameObject;
        // The contents are built first and the popup is then moved to fit the screen. FadeIn runs
        // up to its first yield inside StartCoroutine, so it records the final y as the resting
        // height.
        InitializePopup(popup, options);
        SetupPopupPosition();
        StartCoroutine(FadeIn(popup));

        if( options.ContainsKey("timeout") ) {
            StartCoroutine( AutoHide( (float)options["timeout"] ) );
        }
    }

    /// <summary>
    /// Counts down once per frame, then destroys whatever the popup field holds at that moment,
    /// which may be a newer popup than the one that started the timer.
    /// </summary>
    IEnumerator AutoHide( float timeout ) {
        while( timeout > 0 ) {
            timeout -= Time.deltaTime;
            yield return null;
        }

        HidePopupInstantly();
    }

    /// <summary>
    /// Keeps the popup on screen by projecting its top-left and top-right corners: the pivot plus
    /// meshHeight upward, plus or minus half of meshWidth sideways. Sideways nudges are half the
    /// width, for example 100 units for a meshWidth of 200.
    /// </summary>
    public void SetupPopupPosition() {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(popup.transform.position + Vector3.up * popup.GetComponent<PopupHint>().meshHeight + Vector3.left * popup.GetComponent<PopupHint>().meshWidth / 2);
        Vector3 screenPos2 = Camera.main.WorldToScreenPoint(popup.transform.position + Vector3.up * popup.GetComponent<PopupHint>().meshHeight + Vector3.right * popup.GetComponent<PopupHint>().meshWidth / 2);
        // Within 100 pixels of the top of the screen the popup moves below the object instead: its
        // y becomes the bottom of the bounds minus meshHeight, so its top meets the object's
        // bottom edge.
        if ( screenPos.y > Screen.height - 100 ) {

            Bounds bounds = Boundaries.GetRenderBounds(gameObject);

            if (bounds.size.x == 0) {
                bounds.center = transform.position;
            }

            Vector3 spawnPosition = new Vector3(transform.position.x, bounds.center.y - (bounds.size.y / 2f) - popup.GetComponent<PopupHint>().meshHeight, -1000f);

            popup.transform.position = spawnPosition;
        }
        if ( screenPos.x < 0 ) {
            popup.transform.position += Vector3.right * popup.GetComponent<PopupHint>().meshWidth / 2;
        }
        if ( screenPos2.x > Screen.width ) {
            popup.transform.position += Vector3.left * popup.GetComponent<PopupHint>().meshWidth / 2;
        }

    }

    /// <summary>
    /// Fades the popup in over about 0.1 s, because t grows by 10 per second, while sliding it up
    /// 10 units to its starting y. The parameter hides the field, and the loop ends early if that
    /// popup is destroyed, because a destroyed Unity object tests false.
    /// </summary>
    IEnumerator FadeIn( GameObject popup ) {
        // Time
        float t = 0f;
        float alpha = 0f;
        float origY = popup.transform.position.y;
        float offsetY = 0f;

        while( t < 1f && popup ) {
            if( t > 1f ) {
                t = 1f;
            }

            alpha = Mathf.Lerp(0f, 1f, t);
            offsetY = Mathf.Lerp(-10f, 0f, t);
            t += Time.deltaTime * 10f;

            // sharedMaterial changes the material asset itself, so this alpha applies to every
            // renderer that uses that material.
            popup.GetComponent<Renderer>().sharedMaterial.SetColor("_Main", new Color(1, 1, 1, alpha));

            tk2dSprite[] sprites = popup.GetComponentsInChildren<tk2dSprite>();
            foreach (tk2dSprite sprite in sprites) {
                sprite.colorAlpha = alpha;
            }

            tk2dTextMesh[] meshes = popup.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh mesh in meshes) {
                mesh.colorAlpha = alpha;
            }

            popup.transform.position = new Vector3(popup.transform.position.x, origY + offsetY, popup.transform.position.z);

            yield return new WaitForEndOfFrame();
        }

        // The last pass through the loop used t from before its final step, for example 0.83 at 60
        // fps, so alpha ends below 1; these lines force full opacity and a white sprite tint.
        if (popup != null) {

            popup.GetComponent<Renderer>().sharedMaterial.SetColor("_Main", new Color(1, 1, 1, 1));
            tk2dSprite[] sprites = popup.GetComponentsInChildren<tk2dSprite>();
            foreach (tk2dSprite sprite in sprites) {
                sprite.color = new Color(1, 1, 1, 1);
                sprite.colorAlpha = 1;
            }
            tk2dTextMesh[] meshes = popup.GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh mesh in meshes) {
                mesh.colorAlpha = 1;
            }
        }

    }

    /// <summary>
    /// Does the reverse of FadeIn: alpha goes from 1 to 0 and the popup slides 10 units down over
    /// about 0.1 s, and then it is destroyed.
    /// </summary>
    IEnumerator FadeOutAndDestroy( GameObject popup ) {
        // Time
        float t = 0f;
        float alpha = 0f;
        float origY = popup.transform.position.y;
        float offsetY = 0f;

        // Ends early when the popup is destroyed elsewhere during the fade, for example by
        // HidePopupInstantly.
        while( t < 1f && popup != null ) {
            if( t > 1f ) {
                t = 1f;
            }

            alpha = Mathf.Lerp(1f, 0f, t);
            offsetY = Mathf.Lerp(0f, -10f, t);
            t += Time.deltaTime * 10f;

            popup.GetComponent<Renderer>().sharedMaterial.SetColor("_Main", new Color(1, 1, 1, alpha) );

            tk2dSprite[] sprites = popup.GetComponentsInChildren<tk2dSprite>();
            foreach( tk2dSprite sprite in sprites ) {
                sprite.colorAlpha = alpha;
            }

            tk2dTextMesh[] meshes = popup.GetComponentsInChildren<tk2dTextMesh>();
            foreach( tk2dTextMesh mesh in meshes ) {
                mesh.colorAlpha = alpha;
            }

            popup.transform.position = new Vector3(popup.transform.position.x, origY + offsetY, popup.transform.position.z);

            yield return new WaitForEndOfFrame();
        }

        Destroy(popup);
        popup = null;
    }

    /// <summary>
    /// The popup field still points at the fading object, so a following HidePopupInstantly or
    /// ShowPopup destroys it at once.
    /// </summary>
    public void HidePopup() {
        if( popup != null ) {
            StartCoroutine( FadeOutAndDestroy(popup) );
        }
    }

    /// <summary>
    /// DestroyImmediate removes the popup now rather than at the end of the frame, so it never
    /// coexists with a replacement spawned in the same call.
    /// </summary>
    public void HidePopupInstantly() {
        if( popup != null ) {
            DestroyImmediate( popup );
            popup = null;
        }
    }

    // Create popup from options
    public void InitializePopup( GameObject popup, Hashtable options ) {
        // Builds the rows in order: a header from options["header"], then the rows chosen by
        // options["type"], then CreatePopup. The helpers parent their rows to the popup field, not
        // to this parameter, so both must be the same object, as ShowPopup ensures.
        PopupHint popupHint = popup.GetComponent<PopupHint>();

        GameObject headerBlock = Instantiate( Resources.Load("UI/Game/Popup/PopupHeader") ) as GameObject;
        headerBlock.transform.parent = popup.transform;
        tk2dTextMesh headerBlockMesh = headerBlock.GetComponent<tk2dTextMesh>();
        headerBlockMesh.text = Localization._( (string)options["header"] );
        // maxChars is set to the text length so the mesh has room for the whole string before
        // Commit rebuilds it.
        headerBlockMesh.maxChars = headerBlockMesh.text.Length;
        headerBlockMesh.Commit();

        popupHint.AddBlock( headerBlock );

        // The type arrives as a boxed HintType; unboxing it to int first works because int is the
        // enum's underlying type.
        HintType type = (HintType)(int)options["type"];

        switch( type ) {
            case HintType.TYPE_RESOURCE:
                // Adds up to three rows: two cost rows whose icons HintIcon monitors, and a gain
                // row whose numbers turn blue while the resource-increase cast is active.
                Resource resource = options["resource"] as Resource;
                if( resource != null && resource.IsUseSomething() ) {
                    GameObject useBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource.UsesHeader, resource.resourceUses, true);
                    popupHint.AddBlock( useBlock );
                }
                if( resource != null && resource.IsUseSomething2() ) {
                    GameObject useBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource.UsesHeader2, resource.resourceUses2, true);
                    popupHint.AddBlock( useBlock );
                }
                if( resource != null && resource.IsGiveSomething() ) {
                    GameObject giveBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource.GiveHeader, resource.resourceGive, false, true);
                    popupHint.AddBlock( giveBlock );
                }
                break;

            case HintType.TYPE_RESOURCE_NEED:
                // Callers must supply "resources" as a Dictionary<ResourceManager.Types, int>;
                // this row has an empty header.
                Dictionary<ResourceManager.Types, int> resources = options["resources"] as Dictionary<ResourceManager.Types, int>;
                GameObject needBlock = CreateResourceBlock("UI/Game/Popup/PopupText", string.Empty, resources, false);
                popupHint.AddBlock( needBlock );
                break;

            case HintType.TYPE_MESSAGE:
                // Callers must supply "message", a string that goes through Localization._ like
                // the header.
                string message = (string)options["message"];

                GameObject messageBlock = Instantiate( Resources.Load("UI/Game/Popup/PopupText") ) as GameObject;
                messageBlock.transform.parent = popup.transform;
                tk2dTextMesh messageBlockMesh = messageBlock.GetComponent<tk2dTextMesh>();
                messageBlockMesh.text = Localization._( message );
                messageBlockMesh.maxChars = messageBlockMesh.text.Length;
                messageBlockMesh.Commit();
                popupHint.AddBlock( messageBlock );
                break;

            case HintType.TYPE_SPOT:
                resource = options["resource"] as Resource;
                if( resource != null && resource.IsUseSomething() ) {
                    GameObject useBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource.UsesHeader, resource.resourceUses, true);
                    popupHint.AddBlock( useBlock );
                }

                Dictionary<ResourceManager.Types, int> givesDictionary = options["spot"] as Dictionary<ResourceManager.Types, int>;
                if (givesDictionary != null && givesDictionary.Count > 0) {
                    // When the object has no Resource, the gain row falls back to the
                    // "ui.hint.give" header.
                    GameObject giveBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource != null ? resource.GiveHeader : "ui.hint.give", givesDictionary, false);
                    popupHint.AddBlock( giveBlock );
                }
                break;

            case HintType.TYPE_MAIN_BUILDING:
                // An empty container. AddRight lines its children up from left to right, making
                // one row with the subheader2 text and the current WORKER count.
                GameObject secondBlock = new GameObject();
                secondBlock.transform.parent = popup.transform;

                HintHelper.AddRight( secondBlock, CreateHeaderBlock(Localization._((string)options["subheader2"])) );
                HintHelper.AddRight( secondBlock, CreateIconBlock("worker_icon", ResourceManager.GetInstance().GetCount(ResourceManager.Types.WORKER).ToString()) );

                popupHint.AddBlock( secondBlock );
                // The upgrade cost row appears only while CanUpgrade is true; its icons come from
                // the Resource's resourceUses and are monitored.
                if( (options["upgrade"] as Upgrade).CanUpgrade() ) {
                    popupHint.AddBlock( CreateResourceBlock("UI/Game/Popup/PopupText", "ui.hint.building.upgrade", (options["resource"] as Resource).resourceUses, true) );
                }
                break;

            case HintType.TYPE_BUILDING_RESOURCE_EMITTER:
                GameObject block = new GameObject();
                block.transform.parent = popup.transform;

                if( !(options["upgrade"] as Upgrade).CanUpgrade() ) {
                    // The row text is the number of units in this object's UnitContainer times the
                    // emitter's Count, a slash, then Count times the level. With 2 units, Count 3
                    // and level 2 it reads 6/6, and the next-level row below reads 6/9.
                    int donators_count = gameObject.GetComponent<UnitContainer>().unitPool.Count;
                    int results_count = (options["emitter"] as ResourceEmitter).Count;
                    int level = (options["upgrade"] as Upgrade).GetCurrentLevel();
                    string header = (options["emitter"] as ResourceEmitter).Type.ToString() + "_icon";
                    header = header.ToLower();

                    HintHelper.AddRight( block, CreateHeaderBlock("ui.hint.building.give") );
                    HintHelper.AddRight( block, CreateIconBlock(header, (donators_count * results_count).ToString() + "/" + (results_count * level).ToString()) );

                    popupHint.AddBlock( block );

                } else {
                    // Upgradeable buildings show three rows: the upgrade cost, the current row,
                    // and the same row computed for level + 1.
                    popupHint.AddBlock( CreateResourceBlock("UI/Game/Popup/PopupText", "ui.hint.building.upgrade", (options["resource"] as Resource).resourceUses, true) );

                    int donators_count = gameObject.GetComponent<UnitContainer>().unitPool.Count;
                    int results_count = (options["emitter"] as ResourceEmitter).Count;
                    int level = (options["upgrade"] as Upgrade).GetCurrentLevel();
                    string header = (options["emitter"] as ResourceEmitter).Type.ToString() + "_icon";
                    header = header.ToLower();

                    HintHelper.AddRight( block, CreateHeaderBlock("ui.hint.building.give") );
                    HintHelper.AddRight( block, CreateIconBlock(header, (donators_count * results_count).ToString() + "/" + (results_count * level).ToString()) );

                    popupHint.AddBlock( block );

                    block = new GameObject();
                    block.transform.parent = popup.transform;

                    HintHelper.AddRight( block, CreateHeaderBlock("ui.hint.building.cangive") );
                    HintHelper.AddRight( block, CreateIconBlock(header, (donators_count * results_count).ToString() + "/" + (results_count * (level + 1)).ToString()) );

                    popupHint.AddBlock( block );
                }
                break;

            case HintType.TYPE_BUILDING_PERMANENT_RESOURCE_EMITTER:
                block = new GameObject();
                block.transform.parent = popup.transform;

                // Uses the same layout as the resource emitter, but the numbers come from
                // GetActualEmitCount and, for the next-level row, GetUpgradeEmitCount.
                if (!(options["upgrade"] as Upgrade).CanUpgrade()) {
                    string header = (options["emitter"] as PermanentResourceEmitter).Type.ToString() + "_icon";
                    header = header.ToLower();

                    HintHelper.AddRight(block, CreateHeaderBlock("ui.hint.building.give"));
                    HintHelper.AddRight(block, CreateIconBlock(header, (options["emitter"] as PermanentResourceEmitter).GetActualEmitCount().ToString()));

                    popupHint.AddBlock(block);

                } else {
                    popupHint.AddBlock(CreateResourceBlock("UI/Game/Popup/PopupText", "ui.hint.building.upgrade", (options["resource"] as Resource).resourceUses, true));

                    string header = (options["emitter"] as PermanentResourceEmitter).Type.ToString() + "_icon";
                    header = header.ToLower();

                    HintHelper.AddRight(block, CreateHeaderBlock("ui.hint.building.give"));
                    HintHelper.AddRight(block, CreateIconBlock(header, (options["emitter"] as PermanentResourceEmitter).GetActualEmitCount().ToString()));

                    popupHint.AddBlock(block);

                    block = new GameObject();
                    block.transform.parent = popup.transform;

                    HintHelper.AddRight(block, CreateHeaderBlock("ui.hint.building.cangive"));
                    HintHelper.AddRight(block, CreateIconBlock(header, (options["emitter"] as PermanentResourceEmitter).GetUpgradeEmitCount().ToString()));

                    popupHint.AddBlock(block);
                }
                break;

            case HintType.TYPE_TRANSFORMER:
                block = new GameObject();
                block.transform.parent = popup.transform;

                // Level 4 is the only level that gets no upgrade cost row and no next-level row;
                // every other level gets all three rows.
                if ((options["upgrade"] as Upgrade).GetCurrentLevel() == 4) {
                    int level = (options["upgrade"] as Upgrade).GetCurrentLevel();
                    int count = (options["transformer"] as Transformer).unitPool.Count;
                    string icon = "warrior_icon";
                    icon = icon.ToLower();

                    HintHelper.AddRight(block, CreateHeaderBlock("ui.hint.building.give"));
                    HintHelper.AddRight(block, CreateIconBlock(icon, count.ToString() + "/" + level.ToString() ) );

                    popupHint.AddBlock(block);

                } else {
                    popupHint.AddBlock(CreateResourceBlock("UI/Game/Popup/PopupText", "ui.hint.building.upgrade", (options["resource"] as Resource).resourceUses, true));

                    int level = (options["upgrade"] as Upgrade).GetCurrentLevel();
                    int count = (options["transformer"] as Transformer).unitPool.Count;
                    string icon = "warrior_icon";
                    icon = icon.ToLower();

                    HintHelper.AddRight(block, CreateHeaderBlock("ui.hint.building.give"));
                    // The text is the transformer's unit count over the level, for example 3 units
                    // at level 2 read 3/2 here and 3/3 in the next-level row.
                    HintHelper.AddRight(block, CreateIconBlock(icon, count.ToString() + "/" + level.ToString()));

                    popupHint.AddBlock(block);

                    block = new GameObject();
                    block.transform.parent = popup.transform;

                    HintHelper.AddRight(block, CreateHeaderBlock("ui.hint.building.cangive"));
                    HintHelper.AddRight(block, CreateIconBlock(icon, count.ToString() + "/" + (level + 1).ToString()));

                    popupHint.AddBlock(block);
                }
                break;

            case HintType.TYPE_MAP_LEVEL:

                string header2 = ( string )options[ "header" ];
                string award = (string)options["award"];
                // CreateAwardBlock looks up the sprite named by this lowercased award followed by
                // "_panel".
                award = award.ToLower();
                int time = ( int )options[ "besttime" ];

                // GenerateDefaultOptions passes -1 when the level was never passed, so no
                // best-time row appears.
                if( time >= 0 ) {
                    popupHint.AddBlock( CreateHeaderBlock(Localization.GetInstance().GetString("ui.map.besttime") + " " + TimeManager.GetTime( time )) );
                }

                if (string.IsNullOrEmpty(award) == false) {
                    popupHint.AddBlock( CreateAwardBlock( award ) );
                }

                popupHint.padding = 10;
                break;
        }

        popupHint.CreatePopup();
    }

    /// <summary>
    /// Makes a one-line text row from the PopupText prefab, while the top row uses PopupHeader,
    /// then localizes it and parents it to the popup field.
    /// </summary>
    public GameObject CreateHeaderBlock(string header) {
        GameObject headerBlock = Instantiate( Resources.Load("UI/Game/Popup/PopupText") ) as GameObject;
        headerBlock.transform.parent = popup.transform;
        tk2dTextMesh headerBlockMesh = headerBlock.GetComponent<tk2dTextMesh>();
        headerBlockMesh.text = Localization._( header );
        headerBlockMesh.maxChars = headerBlockMesh.text.Length;
        headerBlockMesh.Commit();

        return headerBlock;
    }

    /// <summary>
    /// Shows a header-only popup that skips InitializePopup and PopupHint.CreatePopup, with
    /// SetupHeaderPopup placing the single text by hand. It has no timeout and stays until it is
    /// hidden.
    /// </summary>
    public void ShowMessage(string message) {
        showDelay = 0f;
        HidePopupInstantly();

        // The popup spawns above the pivot by half the height from Boundaries.GetBounds, not at
        // the top of the render bounds that ShowPopup uses.
        Vector3 spawnPosition = new Vector3(transform.position.x, transform.position.y + Boundaries.GetBounds(gameObject).size.y / 2f, -1000f );

        popup = Instantiate(Resources.Load("UI/Game/Popup/PopupHint"), spawnPosition, Quaternion.identity) as GameObject;
        SetupHeaderPopup(message);
        SetupPopupPosition();
        StartCoroutine(FadeIn(popup));
    }

    void OnDestroy() {

        HidePopupInstantly();
    }

    void OnDisable() {
        HidePopupInstantly();
    }

    public void SetupHeaderPopup(string message) {
        GameObject headerBlock = Instantiate(Resources.Load("UI/Game/Popup/PopupHeader")) as GameObject;
        headerBlock.transform.parent = popup.transform;
        tk2dTextMesh headerBlockMesh = headerBlock.GetComponent<tk2dTextMesh>();
        headerBlockMesh.text = Localization._(message);
        headerBlockMesh.maxChars = headerBlockMesh.text.Length;
        headerBlockMesh.Commit();

        Bounds headerBlockMeshMeshFilterBounds = Boundaries.GetBounds(headerBlock);

        PopupHint popupHint = popup.GetComponent<PopupHint>();

        // Centers the header horizontally and hangs it meshBorderHeight below the popup's top,
        // slightly in front at z -0.1. With meshHeight 100, a border of 10 and a 20-unit header,
        // its center sits at 100 - 10 - 10 = 80.
        headerBlock.transform.localPosition = new Vector3( 0, popupHint.meshHeight - popupHint.meshBorderHeight - headerBlockMeshMeshFilterBounds.size.y / 2f, -0.1f );
    }

    /// <summary>
    /// Lays out a header plus up to two resource rows from this object's own Header and Resource,
    /// ignoring any options. w and h track the widest block and the summed heights, with 10 units
    /// added for each gap.
    /// </summary>
    public void SetupPopup() {
        float w;
        float h;

        Resource resource = GetComponent<Resource>();

        GameObject headerBlock = Instantiate( Resources.Load("UI/Game/Popup/PopupHeader") ) as GameObject;
        headerBlock.transform.parent = popup.transform;
        tk2dTextMesh headerBlockMesh = headerBlock.GetComponent<tk2dTextMesh>();
        headerBlockMesh.text = Localization._( Header );
        headerBlockMesh.maxChars = headerBlockMesh.text.Length;
        headerBlockMesh.Commit();

        Bounds headerBlockMeshMeshFilterBounds = Boundaries.GetBounds(headerBlock);

        w = headerBlockMeshMeshFilterBounds.size.x;
        h = headerBlockMeshMeshFilterBounds.size.y + 10;

        // Set other blocks

        GameObject useBlock = null;
        Bounds useBlockMeshFilterBounds = new Bounds();

        GameObject giveBlock = null;
        Bounds giveBlockMeshFilterBounds = new Bounds();

        if( resource != null && resource.IsUseSomething() ) {
            useBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource.UsesHeader, resource.resourceUses, true);

            useBlockMeshFilterBounds = Boundaries.GetBounds(useBlock);
            if( w < useBlockMeshFilterBounds.size.x ) {
                w = useBlockMeshFilterBounds.size.x;
            }

            h += useBlockMeshFilterBounds.size.y + 10;
        }

        if( resource != null && resource.IsGiveSomething() ) {
            giveBlock = CreateResourceBlock("UI/Game/Popup/PopupText", resource.GiveHeader, resource.resourceGive, false);

            giveBlockMeshFilterBounds = Boundaries.GetBounds(giveBlock);
            if( w < giveBlockMeshFilterBounds.size.x ) {
                w = giveBlockMeshFilterBounds.size.x;
            }
            h += giveBlockMeshFilterBounds.size.y + 10;
        }

        // Stylize blocks

        PopupHint popupHint = popup.GetComponent<PopupHint>();

        headerBlock.transform.localPosition = new Vector3( 0, popupHint.meshHeight - popupHint.meshBorderHeight - headerBlockMeshMeshFilterBounds.size.y / 2f, -0.1f );

        if( useBlock != null ) {
            // Each row moves left by half its measured width and sits so that its top lies 10
            // units below the bottom of the row above. The gain row sits under the header when
            // there is no cost row.
            useBlock.transform.localPosition = new Vector3( -useBlockMeshFilterBounds.size.x / 2f, headerBlock.transform.localPosition.y - headerBlockMeshMeshFilterBounds.size.y / 2f - useBlockMeshFilterBounds.size.y / 2f - 10f, -0.1f );
        }

        if( giveBlock != null ) {
            float aboveBottom = useBlock != null
                ? useBlock.transform.localPosition.y - useBlockMeshFilterBounds.size.y / 2f
                : headerBlock.transform.localPosition.y - headerBlockMeshMeshFilterBounds.size.y / 2f;
            giveBlock.transform.localPosition = new Vector3( -giveBlockMeshFilterBounds.size.x / 2f, 
                aboveBottom - giveBlockMeshFilterBounds.size.y / 2f - 10f, -0.1f );
        }
    }

    /// <summary>
    /// Builds a cell with an icon and a number from the PopupIcon prefab: val is localized into the
    /// child text, and icon selects the sprite by name.
    /// </summary>
    public GameObject CreateIconBlock(string icon, string val) {
        GameObject useBlock = Instantiate( Resources.Load("UI/Game/Popup/PopupIcon") ) as GameObject;
        useBlock.transform.parent = popup.transform;

        tk2dTextMesh useBlockMesh = useBlock.GetComponentInChildren<tk2dTextMesh>();
        useBlockMesh.text = Localization._( val );
        useBlockMesh.maxChars = useBlockMesh.text.Length;
        useBlockMesh.Commit();

        tk2dSprite useBlockSprite = useBlock.GetComponent<tk2dSprite>();
        useBlockSprite.spriteId = useBlockSprite.GetSpriteIdByName( icon );

        return useBlock;
    }

    public GameObject CreateAwardBlock( string award ) {
        GameObject awardBlock = Instantiate( Resources.Load("UI/Game/Popup/AwardIcon") ) as GameObject;
        awardBlock.transform.parent = popup.transform;

        tk2dSprite useBlockSprite = awardBlock.GetComponent<tk2dSprite>();
        useBlockSprite.spriteId = useBlockSprite.GetSpriteIdByName( award + "_panel" );

        return awardBlock;
    }

    public GameObject CreateResourceBlock(string prefabPath, string header, Dictionary<ResourceManager.Types, int> resources, bool monitorResources) {
        return CreateResourceBlock( prefabPath, header, resources, monitorResources, false );
    }

    /// <summary>
    /// Builds a text row with one icon cell per resource to its right. addPositionX starts at the
    /// width of the header text; each cell is centered half its width past that point, and the
    /// cursor then moves on by the cell's width plus 2. With a 50-unit header and 20-unit cells,
    /// the centers fall at 60 and 82.
    /// </summary>
    public GameObject CreateResourceBlock(string prefabPath, string header, Dictionary<ResourceManager.Types, int> resources, bool monitorResources, bool useMagic) {
        GameObject useBlock = Instantiate( Resources.Load(prefabPath) ) as GameObject;
        useBlock.transform.parent = popup.transform;
        tk2dTextMesh useBlockMesh = useBlock.GetComponent<tk2dTextMesh>();
        useBlockMesh.text = Localization._( Localization._(header) );
        useBlockMesh.maxChars = useBlockMesh.text.Length;
        useBlockMesh.Commit();

        float addPositionX = useBlock.GetComponent<MeshFilter>().mesh.bounds.size.x;

        foreach( KeyValuePair<ResourceManager.Types, int> kv in resources ) {
            // Zero amounts get no cell, so a row whose entries are all zero shows only its header.
            if(kv.Value == 0) {
                continue;
            }

            GameObject boxWorker = Instantiate( Resources.Load("UI/Game/Popup/PopupIcon") ) as GameObject;
            boxWorker.transform.parent = useBlock.transform;
            tk2dSprite boxWorkerSprite = boxWorker.GetComponent<tk2dSprite>();
            boxWorkerSprite.spriteId = boxWorkerSprite.GetSpriteIdByName( ResourceManager.GetIconName(kv.Key) );

            // Monitored cells get a HintIcon holding the type and amount, which turns the number
            // red or green as stock changes.
            if( monitorResources ) {
                HintIcon hintIcon = boxWorker.AddComponent<HintIcon>();
                hintIcon.type = kv.Key;
                hintIcon.count = kv.Value;
            }

            tk2dTextMesh boxWorkerMesh = boxWorker.GetComponentInChildren<tk2dTextMesh>();
            boxWorkerMesh.text = kv.Value.ToString();

            // The number turns blue only when the caller opted in and the resource-increase cast
            // is enabled at build time.
            if( useMagic && CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_RESOURCE_INCREASE) ) {
                boxWorkerMesh.color = new Color(0, 0, 1, 1);
            }

            boxWorkerMesh.maxChars = boxWorkerMesh.text.Length;
            boxWorkerMesh.Commit();

            Bounds boxWorkerMeshMeshFilterBounds = Boundaries.GetBounds(boxWorker);
            boxWorker.transform.localPosition = new Vector3( addPositionX + boxWorkerMeshMeshFilterBounds.size.x / 2f, 0 );
            addPositionX += boxWorkerMeshMeshFilterBounds.size.x + 2f;
        }

        return useBlock;
    }
}
