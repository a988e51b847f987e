/*
 * Polls once a second until every listed object is destroyed, then sends OnActionComplete to its
 * own object and stops; an empty list fires on the first check.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Game Design/Multiply Activator (if destroyed)")]
public class MultiplyActivator : MonoBehaviour {

    public GameObject[] gameObjects;

    void Start()
    {
        StartCoroutine(WatchForObjects());
    }

    IEnumerator WatchForObjects()
    {
        while (true)
        {
            bool found = false;
            foreach (GameObject go in gameObjects)
            {
                // Destroyed Unity objects compare equal to null.
                if (go != null)
                {
                    found = true;                    
                    break;
                }
            }

            if (!found)
            {
                gameObject.SendMessage("OnActionComplete");
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
