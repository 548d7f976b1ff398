using UnityEngine;

/// <summary>
/// Puts a monster's versus picture (Resources/Versus/{monster}{size}) on a sprite.
/// </summary>
public static class VersusImages
{
	/// <summary>
	/// A monster without its own picture falls back to MonsterKind.None, which the caller's kind
	/// then reads.
	/// </summary>
	public static void SetTexture(UI2DSprite unitTexture, ref MonsterKind unitMonsterKind, VersusImageKind kind)
	{
		if (unitTexture == null)
			return;
		Sprite sprite = Resources.Load<Sprite>("Versus/" + unitMonsterKind + kind);
		if (sprite == null && unitMonsterKind != MonsterKind.None)
		{
			unitMonsterKind = MonsterKind.None;
			sprite = Resources.Load<Sprite>("Versus/" + unitMonsterKind + kind);
		}
		unitTexture.sprite2D = sprite;
	}
}
