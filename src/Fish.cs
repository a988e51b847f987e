using UnityEngine;

public class Fish : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

    void OnActionComplete()
    {
        transform.FindChild("FishAnimations").gameObject.SetActiveRecursively(false);
    }

    void OnActionReady()
    {
        transform.FindChild("FishAnimations").gameObject.SetActiveRecursively(true);
    }
}
