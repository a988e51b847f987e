/*
 * Empty marker; TaskManager.AddTask queues another job on a target carrying it even while one is
 * still waiting there.
 */
using UnityEngine;

public class MultiTask : MonoBehaviour
{

}
