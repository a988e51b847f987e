/*
 * Makes the camera orthographic, places it far back on the z axis over a black background and,
 * when uniform is on, sizes its view from the screen shape in Awake and, with autoSetUniform,
 * again every LateUpdate.
 */
using UnityEngine;

public class Ortho2dCamera : MonoBehaviour
{
    [SerializeField]
    bool autoSetUniform = false;

    [SerializeField]
    bool uniform = true;

    [SerializeField]
    int resolution = 800;


    void Awake()
    {
        camera.orthographic = true;
        camera.transform.position = new Vector3(0f, 0f, -5000f);

        if (uniform)
            SetUniform();

        Camera.main.backgroundColor = Color.black;
    }

    void Start()
    {
    }

    void LateUpdate()
    {
        if (autoSetUniform && uniform)
            SetUniform();
    }

    void SetUniform()
    {
		resolution = Screen.height;
				
	    float nS = resolution / 2;
        nS = 400;

		if(nS > 400) nS = 400;
		
 		// Below this aspect ratio the size grows with height over three quarters of the width, so
 		// 800x640 gives 640*400/600 ≈ 426.7, while wider screens keep 400.
 		if((float)Screen.width/Screen.height < 1.3233334f)
		{
			float width = Screen.width/4f*3;
			nS = Screen.height*400f/width;
		}
				
        if (nS != camera.orthographicSize)
        {
            camera.orthographicSize = nS;
			Debug.Log("Update size: "+camera.orthographicSize);
        }
    }
}
