/*
 * When this component is disabled, activates each non-null listed object together with its
 * children, and turns on its renderer and collider.
 */
using UnityEngine;

[AddComponentMenu("Game Design/Activate On Disable")]
public class ActivateOnDisable : MonoBehaviour {
    public GameObject[] activateList;

    void OnDisable()
    {
        foreach (GameObject go in activateList)
        {
            if (go != null)
            {
                go.SetActiveRecursively(true);
                go.renderer.enabled = true;
                go.collider.enabled = true;
            }
        }
    }
}
