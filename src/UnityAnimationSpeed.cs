/*
 * Applies the speed set in the inspector to the default animation clip once at start, if an
 * Animation exists.
 */
using UnityEngine;

public class UnityAnimationSpeed : MonoBehaviour
{
	public float speed = 1f;
	
	private void Start()
	{
		if (animation != null)
		{
			animation[animation.clip.name].speed = speed;
		}
	}
}
