/*
 * Looks up sprites from the serialized list by name, building the name map on first use and
 * rebuilding it whenever it holds fewer entries than the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/* uGUIAtlas.cs
 * script to attach to NGUI atlas prefab
 * so NGUI works with Sprites instead of textures
 */

public class uGUIAtlas : MonoBehaviour
{
	private Dictionary<string, Sprite> dict = new Dictionary<string, Sprite>();
	public List<Sprite> sprites;

	public Sprite GetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)){
			Debug.LogError("Empty sprite!");
			return null;
		}
		Dictionary<string, Sprite> sprites = GetSprites();

		if(sprites.ContainsKey(spriteName)){
			return sprites[spriteName];
		}
		Debug.LogError("Sprite not found:" + spriteName);
		return null;
	}
	public Dictionary<string, Sprite> GetSprites()
	{
		// The rebuild check compares counts only: null entries or repeated names keep the map
		// smaller, e.g. three sprites with two named "a" give 2 < 3, so it rebuilds and warns on
		// every call.
		if (dict.Count < sprites.Count) {
			dict.Clear();
			foreach (Sprite s in sprites) {
				if (s != null) {
					string spriteName = s.name;
					if (!dict.ContainsKey(spriteName)) {
						dict.Add(spriteName, s);
					} else {
						Debug.LogWarning("Sprite already exists in dict:" + spriteName);
					}
				}
			}
		}
		return dict;
		
	}
}
