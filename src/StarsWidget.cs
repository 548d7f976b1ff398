using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of stars a level earned. SetLevelConfig shows the stars for a score; with animation
/// they appear passive first and StartAnimation lights them one after another.
/// </summary>
public class StarsWidget : MonoBehaviour
{
	public List<UISprite> stars = new List<UISprite>();
	public string activeSpriteName = "star-active";
	public string passiveSpriteName = "star-passive";
	public float starDelay = 0.3f;

	private int starCount;
	private bool waitsForAnimation;

	/// <summary>
	/// One sprite per count for a map button: "stars0" to "stars3".
	/// </summary>
	public static void SetStarCount(LevelConfigAbstract currentLevel, UISprite starsSprite)
	{
		if (starsSprite != null)
		{
			starsSprite.spriteName = "stars" + ProgressLogic.GetStars(currentLevel);
		}
	}

	public void SetLevelConfig(LevelConfigAbstract currentLevel, int score, bool animate = true)
	{
		starCount = ProgressLogic.GetStars(currentLevel, score);
		waitsForAnimation = animate;
		for (int i = 0; i < stars.Count; i++)
		{
			SetStar(i, !animate && i < starCount);
		}
	}

	public void StartAnimation()
	{
		if (!waitsForAnimation)
		{
			return;
		}
		waitsForAnimation = false;
		for (int i = 0; i < stars.Count && i < starCount; i++)
		{
			int index = i;
			UIUtils.SetTimeout(() => ShowStar(index), (int)(starDelay * 1000 * (i + 1)), "StarsWidget");
		}
	}

	private void ShowStar(int index)
	{
		if (this == null || stars[index] == null)
		{
			return;
		}
		SetStar(index, true);
		TweenScale tween = TweenScale.Begin(stars[index].gameObject, 0.3f, Vector3.one);
		tween.from = Vector3.one * 2f;
		GuiSettings.SpawnStarParticles(stars[index].gameObject);
	}

	private void SetStar(int index, bool active)
	{
		if (stars[index] != null)
		{
			stars[index].spriteName = active ? activeSpriteName : passiveSpriteName;
		}
	}
}
