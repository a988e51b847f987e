using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// Main class of sprites using from Bundle
/// USE TK2DSPRITE Ained at one Sprite Coll! Don't use at UI!

[ExecuteInEditMode]
[AddComponentMenu("Bundle/Sprite from bundle")]
public class SpriteFromBundle : MonoBehaviour {
	
	public string spriteName;
	
	private bool loaded = false;

	void Awake() {
		Init();
	}
	
	void Init() {
		StartCoroutine(_Init());
	}
	
	IEnumerator _Init() {
		if(Application.isPlaying) {
			_Preload();
		}
		
		yield return null;
	}
	
	void _Preload() {
		
		if(Preloader.GetInstance().preloadedCollection != null) {
			var coll = Preloader.GetInstance().preloadedCollection;
			
			GetComponent<tk2dBaseSprite>().SwitchCollectionAndSprite(
				coll, coll.GetSpriteIdByName(spriteName));
			
			GetComponent<tk2dBaseSprite>().Build();
			
			GetComponent<tk2dBaseSprite>().SwitchCollectionAndSprite(
				coll, coll.GetSpriteIdByName(spriteName));
			
			// hide (for overload)
			if(renderer.sharedMaterial.HasProperty("_Brightness"))
				renderer.sharedMaterial.SetColor("_Brightness", new Color(0,0,0,0));
			
			loaded = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Application.isPlaying && !loaded)
			_Preload();
	}
}
