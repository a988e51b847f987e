/*
 * Persisting scene loader. LoadLevel fades to black and shows a loader screen, then loads an
 * optional per-scene asset bundle and the scene itself while filling a progress bar, then fades
 * back in. The bundle's sprite collection is kept so LateUpdate can switch its texture filtering
 * when the screen size changes. The inProgress flag lets only one load run at a time.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Preloader : MonoBehaviour
{
	public string autoLoadScene = string.Empty;

	private GameObject preloaderObject = null;
	private static Preloader instance = null;
	private GameObject fade = null;
	private bool inProgress = false;

	public AssetBundle levelAsset;
	public static AssetBundle editorLevelAsset;
	public tk2dSpriteCollectionData preloadedCollection = null;

	public FilterMode defaultFiltering;
	private float lastHeight, lastWidth;

	public int cache = 17;

   
	void Awake()
	{
		// The inspector value is always replaced with seconds since the Unix epoch. So every
		// launch passes a new version to LoadFromCacheOrDownload, and earlier cached copies are
		// not reused.
		cache = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;

		DontDestroyOnLoad(gameObject);

		InitPreloaderObject();
		InitFade();

		instance = this;
	}

	public string GetBundlePath(string scene)
	{
		string path = Application.dataPath;
		// Steps up from the data folder into a sibling Bundles folder; for example, scene level_1
		// gives <dataPath>/../Bundles/level_1.dat.
		path = Path.Combine(path, "..");
		path = Path.Combine(path, "Bundles");
		path = Path.Combine(path, scene + ".dat");

		return path;
	}

	public string GetBundleURL(string scene)
	{
		return "file://" + GetBundlePath(scene).Replace("/", "\\");
	}

	public string GetBundlePath()
	{
		string path = Application.dataPath;
		path = Path.Combine(path, "..");
		path = Path.Combine(path, "Bundles");
		path = Path.Combine(path, Application.loadedLevelName + ".dat");

		return path;
	}

	public string GetBundleURL()
	{
		return "file://" + GetBundlePath().Replace("/", "\\");
	}

	IEnumerator Start()
	{
		if (!string.IsNullOrEmpty(autoLoadScene))
		{
			LoadLevel(autoLoadScene);
		}

		yield return null;
	}

	void Update()
	{
	}

	void InitPreloaderObject()
	{
		preloaderObject = Instantiate(Resources.Load("Preloader/LoaderScreen"), (Vector3.back * 4990 + Vector3.up * -120), Quaternion.identity) as GameObject;
		preloaderObject.transform.parent = gameObject.transform;
		DontDestroyOnLoad(preloaderObject);

		MakeActivePreloader(false);

		tk2dSprite bar = preloaderObject.transform.FindChild("Bar").GetComponent<tk2dSprite>();
		bar.ProgressValue = 0;
	}

	void MakeActivePreloader(bool flag)
	{
		preloaderObject.gameObject.SetActiveRecursively(flag);
	}

	void MakeActiveFade(bool flag)
	{
		fade.gameObject.SetActiveRecursively(flag);
	}

	public static Preloader GetInstance()
	{
		if (instance == null)
		{
			GameObject go = Instantiate(Resources.Load("Preloader/Preloader"), Vector3.zero, Quaternion.identity) as GameObject;
			instance = go.GetComponent<Preloader>();
		}

		return instance;
	}

	public void LoadLevel(string scene)
	{
		// Calls made during a load are ignored. The time scale is reset to 1 because the fades
		// advance by Time.deltaTime, which stays zero while timeScale is zero.
		if (!inProgress)
		{
			if (preloaderObject != null)
			{
				tk2dSprite bar = preloaderObject.transform.FindChild("Bar").GetComponent<tk2dSprite>();
				bar.ProgressValue = 0;
			}

			// Set normal timescale
			Time.timeScale = 1;

			inProgress = true;
			StartCoroutine(AsyncLoadLevel(scene));
		}
	}

	// fade->preload->fade
	IEnumerator AsyncLoadLevel(string scene)
	{
		if (CastManager.instance != null)
		{
			CastManager.GetInstance().ClearCasts();
		}

		Resources.UnloadUnusedAssets();

		// Alpha changes by 2 per second, so each fade takes about half a second.
		float timeMul = 2.0f;

		MakeActiveFade(true);

		SetFadeAlpha(0);
		while (fade.guiTexture.color.a <= 1)
		{
			SetFadeAlpha(fade.guiTexture.color.a + Time.deltaTime * timeMul);
			yield return null;
		}

		MakeActivePreloader(true);

		while (fade.guiTexture.color.a >= 0)
		{
			SetFadeAlpha(fade.guiTexture.color.a - Time.deltaTime * timeMul);
			yield return null;
		}

		// The loop leaves alpha just below zero; an exact 0 is needed for SetFadeAlpha to disable
		// the texture.
		SetFadeAlpha(0);

		// wait 1 frame
		yield return null;

		tk2dSprite bar = preloaderObject.transform.FindChild("Bar").GetComponent<tk2dSprite>();

		if (levelAsset != null)
		{
			preloadedCollection = null;

			levelAsset.Unload(true);
			levelAsset = null;
		}

		// A missing bundle is only logged; the scene still loads without it.
		if (File.Exists(GetBundlePath(scene)))
		{
			Debug.Log("Attempt to load: " + GetBundleURL(scene));

			WWW download = WWW.LoadFromCacheOrDownload(GetBundleURL(scene), cache);
			
			while (!download.isDone)
			{
				// The download fills the first half of the bar and the scene load fills the
				// second. For example, download progress 0.4 shows 0.2, and load progress 0.6
				// shows 0.8.
				bar.ProgressValue = download.progress * 0.5f;
				yield return null;
			}

			if (download.isDone && download.assetBundle != null)
			{
				Debug.Log("Download is done successfully!");

				levelAsset = download.assetBundle;
				preloadedCollection = levelAsset.mainAsset as tk2dSpriteCollectionData;
				// The bundle's main asset is read as a tk2d sprite collection, and the filter of
				// its first texture becomes the default for small screens.
				defaultFiltering = preloadedCollection.textures[0].filterMode;
			}

			Debug.Log("Download is done!");
			download.Dispose();
		}
		else
		{
			Debug.Log("ERR_File_not_exists: " + GetBundlePath(scene));
		}

		AsyncOperation async = Application.LoadLevelAsync(scene);

		while (!async.isDone)
		{
			bar.ProgressValue = async.progress * 0.5f + 0.5f;
			yield return null;
		}

		bar.ProgressValue = 1.0f;

		yield return new WaitForSeconds(0.3f);

		while (fade.guiTexture.color.a < 1)
		{
			SetFadeAlpha(fade.guiTexture.color.a + Time.deltaTime * timeMul);
			yield return null;
		}

		SetFadeAlpha(1);

		// The loader screen is hidden under full black, so the loaded scene appears as the fade
		// lifts.
		MakeActivePreloader(false);

		while (fade.guiTexture.color.a >= 0)
		{
			SetFadeAlpha(fade.guiTexture.color.a - Time.deltaTime * timeMul);
			yield return null;
		}

		SetFadeAlpha(0);

		MakeActiveFade(false);

		inProgress = false;
	}

	void InitFade()
	{
		// A 1x1 black pixel becomes a GUITexture centred at viewport (0.5, 0.5); scale 10
		// stretches it well past the screen edges.
		Texture2D pixel = new Texture2D(1, 1);
		pixel.SetPixel(0, 0, Color.black);
		pixel.Apply();

		// Create object
		fade = new GameObject("Fade");
		fade.transform.localScale = new Vector3(10, 10);
		fade.transform.parent = gameObject.transform;

		// Add components
		fade.AddComponent<GUITexture>();

		// Set guitexture position
		fade.transform.position = new Vector3(0.5f, 0.5f, -4000);

		fade.guiTexture.texture = pixel;
		fade.layer = LayerMask.NameToLayer("HUD");

		DontDestroyOnLoad(fade);

		MakeActiveFade(false);
	}

	void SetFadeAlpha(float a)
	{
		// Only an exact 0 disables the texture; any other value, even a slightly negative one,
		// keeps it drawn.
		if (a == 0)
		{
			fade.guiTexture.enabled = false;
		}
		else
		{
			fade.guiTexture.enabled = true;
		}

		Color c = fade.guiTexture.color;
		c.a = a;
		fade.guiTexture.color = c;
	}

	public void LateUpdate()
	{
		// lastWidth and lastHeight start at 0, so the first frame that has a collection always
		// applies filtering.
		if (preloadedCollection != null)
		{
			if (Screen.width != lastWidth || Screen.height != lastHeight)
			{
				UpdateFiltering();
			}
		}
	}

	public void UpdateFiltering()
	{
		// Both sides must fit. 1280x720 keeps the bundle's filter, while 1920x1080 or 1024x900
		// switch every texture to bilinear.
		if (Screen.width <= 1280 && Screen.height <= 800)
		{
			foreach (Texture2D t in preloadedCollection.textures)
			{
				t.filterMode = defaultFiltering;
			}
		}
		else
		{
			foreach (Texture2D t in preloadedCollection.textures)
			{
				t.filterMode = FilterMode.Bilinear;
			}
		}

		lastHeight = Screen.height;
		lastWidth = Screen.width;
	}

}
