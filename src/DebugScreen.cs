/*
 * Component whose empty Update leaves the scene unchanged.
 */
using UnityEngine;

public class DebugScreen : MonoBehaviour
{
	void Update()
	{
	}
}
