/*
 * Empty marker of a house where units live (AutoPlay, Spot hints and Upgrade slots check for it).
 */
using UnityEngine;

public class Living : MonoBehaviour
{

}
