/*
 * Holds one ambient clip that BackgroundPlayer may pick at random.
 */
using UnityEngine;

public class BackgroundAudio : MonoBehaviour
{
	public AudioClip clip;
}
