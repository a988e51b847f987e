/*
 * The single texture manager object. ResolutionController calls CheckInstance at start-up, which
 * finds or creates it and keeps it across scene loads; texture filtering per screen size is done
 * by Preloader.UpdateFiltering.
 */
using UnityEngine;

public class TextureManager : MonoBehaviour
{
	private static TextureManager instance = null;

	public static void CheckInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(TextureManager)) as TextureManager;
			if (instance == null)
			{
				instance = new GameObject("TextureManager").AddComponent<TextureManager>();
			}
			DontDestroyOnLoad(instance.gameObject);
		}
	}
}
