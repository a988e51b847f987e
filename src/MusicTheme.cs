using UnityEngine;

public class MusicTheme : MonoBehaviour {

	public string theme = string.Empty ;

	// Use this for initialization
	void  Start () {
	    if(theme != null && theme.Length > 0)
		{
			AudioManager.GetInstance().StartPlay(theme) ;
		}
	
	}
	
	// Update is called once per frame
	void  Update () {
	
	}
}
