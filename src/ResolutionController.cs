/*
 * Chooses fullscreen or a fixed windowed size from a stored preference and keeps that preference
 * in step with the actual screen mode every frame. It also pauses time and audio while the
 * application lacks focus. Windowed sizes depend on the desktop resolution and on the height left
 * after the taskbar, caption and borders, which it reads through Win32 calls.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ResolutionController : MonoBehaviour {
	
	/* class constants **********************************************/

	public const bool ALLOW_SWITCH = true;
	
    public const float ASPECT_RATIO_4_3 = 4.0f / 3.0f;
    public const float ASPECT_RATIO_16_10 = 16.0f / 10.0f;
    public const float ASPECT_RATIO_16_9 = 1.7335025f;
    public const float ASPECT_RATIO_5_4 = 5.0f / 4.0f;
    public const float ASPECT_RATIO_3_2 = 3.0f / 2.0f;

    /* class properties *********************************************/

    public float currentRatio;

    /* class methods ************************************************/

	// Need for workaround for a fullscree windowed modes under Windows Vista/7
	// problem: taskbarheight is detected as screenheight, so our window can't fit in windowd mode at an standard resolution
	[DllImport("user32.dll", SetLastError = true)]
	public static extern int GetSystemMetrics(int smIndex);

    /* public mutators **********************************************/

	void Awake() {		
		
		Debug.Log(Screen.dpi + ": DPI");
		
		TextureManager.CheckInstance();
		
		Debug.Log("Supported resolutions:");
        foreach (Resolution res in Screen.resolutions)
        {
            Debug.Log(res.width.ToString() + "x" + res.height.ToString());
        }

        // Ratio of the desktop resolution, not of the game window.
        currentRatio = (float)Screen.currentResolution.width / Screen.currentResolution.height;


		// if not saved, treat as fullscreen
        if (!DataStorage.GetInstance().GetBool("full_screen", true) && DeprecateWindowed())
			DataStorage.GetInstance().SetBool("full_screen", true);
		
        // Desktops too small for windowed mode have just been forced back to fullscreen in
        // storage, so false only arrives here when a window can fit.
        AutoSetupResolution(DataStorage.GetInstance().GetBool("full_screen", true));
    }

    void UpdateResolution(int x, int y, bool fullScreen)
    {

        // Skips the call when size and mode already match, so repeated setup does not reapply the
        // same mode.
        if (Screen.width != x || Screen.height != y || Screen.fullScreen != fullScreen)
        {
            Screen.SetResolution(x, y, fullScreen);
            Debug.Log("Setup: " + x.ToString() + "x" + y.ToString() + " - " + fullScreen);
			Debug.Log(Screen.currentResolution.width+"x"+Screen.currentResolution.height);
			
			Debug.Log("WH: "+Screen.width+"x"+Screen.height);
        }
    }

    public void AutoSetupResolution(bool fullScreen)
    {
        if (fullScreen)
        {
			Screen.fullScreen = true;
        }
        else
        {
			// Example: a 1920x1080 desktop with 1000 usable pixels of height gets 1280x800, and
			// with 760 usable it drops to 800x600. Any desktop 1280 wide or less, or 800 tall or
			// less, gets 1024x768.
			var maxH = GetMaxHeight();
			
			// new window mode code
			if(Screen.currentResolution.width > 1280)
			{
				if(Screen.currentResolution.height > 800)
				{
					if(maxH < 800) {
						UpdateResolution(800, 600, false);
					}
					else {
						UpdateResolution(1280, 800, false);
					}	
				}
				else
					UpdateResolution(1024, 768, false);
			}
			else
				UpdateResolution(1024, 768, false);
        }
    }


    public bool RatioEqual(float r1, float r2)
    {

        // Tolerance of 0.01 either way, so 1.333 against 4/3 counts as equal.
        return Mathf.Abs(r1 - r2) < 0.01;
    }
	
	public static bool DeprecateWindowed()
	{
		// True when the desktop is under 1280 wide or under 800 tall; Awake and LateUpdate then
		// keep the game fullscreen.
		return Screen.currentResolution.width < 1280 || Screen.currentResolution.height < 800;
	}
	
	int GetMaxHeight() {
		var area = WorkArea.GetWorkAreaRect();
				
		// A work area 1040 high, less a caption of 23 and two borders of 1, gives 1015.
		int workAreaHeight = area.Bottom - area.Top, workAreaWidth = area.Right - area.Left;

		const int SM_CYCAPTION = 4;
				
		int iCaptionHeight = GetSystemMetrics(SM_CYCAPTION);
				
		var m = NonClientMetrics.GetMetrics();

        workAreaWidth -= m.iBorderWidth*2;

		workAreaHeight -= iCaptionHeight;
		workAreaHeight -= m.iBorderWidth*2;
			
		return workAreaHeight;
	}
	

	// Update is called once per frame
	void LateUpdate () {
		
		// When the stored preference and the actual mode differ, a set settings flag is just
		// cleared. Otherwise the screen's actual mode is stored and the window resized to match,
		// unless a too-small desktop forces fullscreen back.
		bool full = DataStorage.GetInstance().GetBool("full_screen", true);
		
		if(full != Screen.fullScreen) {
			
            if (!DataStorage.GetInstance().GetBool("just_settings_changed", false))
            {
				// outside SettingsChange() !
				if(!Screen.fullScreen && DeprecateWindowed())
					Screen.fullScreen = true;
				else {
				
				full = Screen.fullScreen;
                DataStorage.GetInstance().SetBool("full_screen", full);

                AutoSetupResolution(full);
				}
				
            } else {
                DataStorage.GetInstance().SetBool("just_settings_changed", false);
				
            }
				
		}
			
	}

	void OnApplicationFocus(bool focus){
		
		if(focus == false)
		{
			// Losing focus silences audio and stops game time; regaining it sets both to 1, not to
			// any earlier values.
			AudioListener.volume = 0;
			Time.timeScale = 0;
		}
		else
		{
			AudioListener.volume = 1;
			Time.timeScale = 1;
		}
		
	}
}
