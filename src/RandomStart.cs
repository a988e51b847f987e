/*
 * Starts a playing default animation at a random time, so copies do not move in step.
 */
using UnityEngine;

public class RandomStart : MonoBehaviour
{
	
	void Start()
    {
		Animation anim = GetComponent<Animation>();
		if (anim.isPlaying)
        {
			anim[anim.clip.name].time = Random.Range(0f, anim.clip.length);
		}
	}
	
	void Update()
    {
	    
	}
}
