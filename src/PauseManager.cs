/*
 * Toggles pause with the P key or the paused property. It broadcasts OnPause or OnResume to every
 * GameObject in the scene. It also holds helpers that capture the main camera into this object's
 * material and record the active state of object hierarchies.
 */
using UnityEngine;
using System.Collections;

public class PauseManager : MonoBehaviour
{
    public static PauseManager instance;

    public GameObject[] objectToDeactivate;

    System.Collections.Hashtable activeData = new System.Collections.Hashtable();

    bool _paused = false;

    void Awake()
    {
        instance = this;
        // When no objects are set in the Inspector, falls back to finding the objects named "Game"
        // and "Goals".
        if (objectToDeactivate == null || objectToDeactivate.Length == 0)
        {
            objectToDeactivate = new GameObject[]{
                GameObject.Find("Game"),
                GameObject.Find("Goals")
            };
        }
    }

	// Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            paused = !paused;
        }
	}

    public bool paused
    {
        get { return _paused; }
        // Routes to Pause or Unpause, which keep _paused and ignore repeated calls in the same
        // direction.
        set
        {
            if (value)
            {
                Pause();
            }
            else
            {
                Unpause();
            }  
        }
    }

    /// <summary>
    /// Instantiates the prefab from Resources when none exists. Its Awake assigns instance.
    /// </summary>
    public static PauseManager GetInstance()
    {
        if (instance == null)
        {
            Instantiate(Resources.Load("Managers/PauseManager"));
        }
        return instance;
    }

    public void Pause()
    {
        if (!_paused)
        {
            GameObject[] all = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
            foreach (GameObject go in all)
            {
                go.SendMessage("OnPause", SendMessageOptions.DontRequireReceiver);
            }

            _paused = true;
        }
    }

    public void Unpause()
    {
        if (_paused)
        {
            GameObject[] all = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
            foreach (GameObject go in all)
            {
                go.SendMessage("OnResume", SendMessageOptions.DontRequireReceiver);
            }

            _paused = false;
        }
    }

    /// <summary>
    /// Renders the main camera once into a 1280x800 render target. It copies that into the corner
    /// of a 2048x2048 texture, replaces the material's main texture (destroying the old one) and
    /// moves this object into place.
    /// </summary>
    void CreateScreenTexture()
    {
        transform.position = Vector3.forward * 150;

        transform.localScale = new Vector3(128, 80, 80);
        RenderTexture rt = new RenderTexture(1280, 800, 32, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        Camera.main.targetTexture = rt;
        Camera.main.Render();
        Camera.main.targetTexture = null;
        rt.filterMode = FilterMode.Point;

        Texture2D tex = new Texture2D(2048, 2048);
        tex.filterMode = FilterMode.Point;
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;

        DestroyImmediate(rt);

        transform.localScale = new Vector3(204.8f, 204.8f, 204.8f);

        transform.position = new Vector3(384f, 625f, -4990);
        DestroyImmediate(renderer.sharedMaterial.mainTexture);
        renderer.sharedMaterial.SetTexture("_MainTex", tex);
    }

    void DestroyScreenTexture()
    {
        transform.position = Vector3.forward * 150;
    }

    /// <summary>
    /// Records each object's active flag and, recursively, that of all its descendants, keyed by
    /// GameObject.
    /// </summary>
    void StoreActiveData(GameObject go)
    {
        activeData[go] = go.active;

        foreach (Transform t in go.transform)
        {
            StoreActiveData(t.gameObject);
        }
    }
}
