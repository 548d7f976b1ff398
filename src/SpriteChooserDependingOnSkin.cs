/*
 * Removes its own component on Awake, and also in Update when Awake has not set the flag;
 * SkinSprite pairs a sprite and atlas with a skin string.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteChooserDependingOnSkin: MonoBehaviour {
	bool destroyed = false;
	void Update () {
		if(!destroyed) {		
			Debug.Log("Destroy this script forever!", this.gameObject);
			NGUITools.Destroy(this);
		}
	}

	void Awake() {
		Debug.Log("Destroy this script forever!", this.gameObject);
		NGUITools.Destroy(this);
		destroyed = true;
	}
}

[Serializable]
public class SkinSprite {
	public Sprite sprite;
	public UIAtlas atlas;
	public string skin;
}
