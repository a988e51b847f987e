/*
 * Empty marker; ResourceManager sends OnResourceUpdate to every object carrying it when the stock
 * changes.
 */
using UnityEngine;

public class ResourceUpdateListener : MonoBehaviour
{

}
