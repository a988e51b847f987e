/*
 * Singleton created from the Managers/GameAnimations prefab on first use; each Awake overwrites
 * instance.
 */
using UnityEngine;

public class GameAnimations : MonoBehaviour
{
	public static GameAnimations instance = null;

    private void Awake()
    {
		instance = this;
	}

	public static GameAnimations GetInstance()
    {
		if (instance == null)
        {
			Instantiate(Resources.Load("Managers/GameAnimations"));
		}
        return instance;
	}
}
