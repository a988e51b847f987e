/*
 * Full-screen effect that passes four scale factors to the fit shader. These keep the drawn area
 * no wider than 16:10, and make it 4:3 when the screen aspect is below 1.3233334. OnScreenResize
 * computes the factors, and OnRenderImage recomputes them whenever the screen size differs from
 * the one last recorded. Whether the effect applies comes from the screenfit flag in DataStorage,
 * default false, which is re-read on OnDataStorageChanged messages.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenFit : MonoBehaviour
{

    public static ScreenFit instance;

    public Shader fitShader;
    private Material material;

    public float scale1;
    public float scale2;
    public float scale3;
    public float scale4;

    public int latestWidth;
    public int latestHeight;

	public bool isEnabled = true;

    void Awake()
    {
        material = new Material(fitShader);
        instance = this;
		// Registers as a DataStorage listener and reads the flag once right away.
		DataStorage.listeners.Add (gameObject);
		OnDataStorageChanged ();
        // On hardware without image effect or shader support, the component turns itself off.
        if (!SystemInfo.supportsImageEffects || !fitShader.isSupported)
        {
            enabled = false;
        }
        OnScreenResize();
    }

    void Start()
    {
        OnScreenResize();
    }

	void OnDataStorageChanged()
	{
		if (DataStorage.GetInstance().GetBool("screenfit", false))
		{
			isEnabled = true;
		} else
		{
			isEnabled = false;
		}
	}

    void OnDisable()
    {
        instance = null;
    }

    void OnEnable()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Same test as OnScreenResize, without touching any state: true when the screen needs side
    /// bars or top and bottom bars.
    /// </summary>
    public static bool IsAvailable()
    {

        float width = Screen.width;
        float height = Screen.height;
        float scale2;
        float scale4;

        scale2 = 0;

        scale4 = 0;

        if (width / height > 16f / 10f)
        {
            width = Screen.height * 16f / 10f;
            scale2 = (Screen.width - width) / 2;
        }
        else if (width / height < 1.3233334f)
        {
            height = Screen.width * 3f / 4f;
            scale4 = (Screen.height - height) / 2;
        }

        return scale2 != 0 || scale4 != 0;
    }

    void OnScreenResize()
    {
        float width = Screen.width;
        float height = Screen.height;

        scale1 = 0;
        scale2 = 0;

        scale3 = 0;
        scale4 = 0;

        // A screen wider than 16:10 keeps its full height and narrows the width: at 1920x1080 the
        // width becomes 1728, giving scale1 0.9 and scale2 0.05 per side. A screen narrower than
        // 1.3233334 keeps its width: at 1280x1024 the height becomes 960, giving scale3 0.9375 and
        // scale4 0.03125.
        if (width / height > 16f / 10f)
        {
            width = Screen.height * 16f / 10f;
            scale2 = (Screen.width - width) / 2;
        }
        else if (width / height < 1.3233334f)
        {
            height = Screen.width * 3f / 4f;
            scale4 = (Screen.height - height) / 2;
        }

        // scale1 and scale3 are the kept fractions of width and height; scale2 and scale4 are the
        // margin on each side as a fraction.
        scale1 = width / Screen.width;
        scale2 = scale2 / Screen.width;
        scale3 = height / Screen.height;
        scale4 = scale4 / Screen.height;

        Debug.Log ("Scales: " + scale1 + " - " + scale2 + " - " + scale3 + " - " + scale4);

        material.SetFloat("_Scale1", scale1);
        material.SetFloat("_Scale2", scale2);

        material.SetFloat("_Scale3", scale3);
        material.SetFloat("_Scale4", scale4);

        latestWidth = Screen.width;
        latestHeight = Screen.height;
    }

    void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
		if (isEnabled)
		{
	        if (latestWidth != Screen.width || latestHeight != Screen.height)
    	  	{
            	OnScreenResize();
        	}

	        material.SetFloat("_Scale1", scale1);
	        material.SetFloat("_Scale2", scale2);


	        material.SetFloat("_Scale3", scale3);
	        material.SetFloat("_Scale4", scale4);

	        Graphics.Blit(source, dest, material);
	    } else
	    {
	    	Graphics.Blit(source, dest);
	    }
    }
}
