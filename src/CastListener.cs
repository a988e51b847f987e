/*
 * Empty marker; CastManager sends cast enable and disable messages to every object carrying it.
 */
using UnityEngine;

public class CastListener : MonoBehaviour
{

}
