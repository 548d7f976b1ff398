using UnityEngine;

/// <summary>
/// Sprite helpers for NGUI objects.
/// </summary>
public static class SdUtils
{
	/// <summary>
	/// Sets the sprite on the object (or, without one there, its first child sprite). A button on
	/// the object takes the name as its normal sprite too, so hover and press keep the new look.
	/// </summary>
	public static void SetSpriteName(GameObject gameObject, string spriteName)
	{
		UISprite sprite = gameObject.GetComponent<UISprite>();
		if (sprite == null)
		{
			sprite = gameObject.GetComponentInChildren<UISprite>();
		}
		if (sprite == null)
		{
			Debug.LogWarning("No sprite to set " + spriteName + " on " + gameObject.name);
			return;
		}
		sprite.spriteName = spriteName;
		UIButton button = gameObject.GetComponent<UIButton>();
		if (button != null)
		{
			button.normalSprite = spriteName;
		}
	}

	public static void SetSpriteName(Transform transform, string spriteName)
	{
		SetSpriteName(transform.gameObject, spriteName);
	}

	public static bool SpriteExists(UISprite icon, string spriteName)
	{
		return icon != null && icon.atlas != null && icon.atlas.GetSprite(spriteName) != null;
	}
}
