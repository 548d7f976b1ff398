using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level settings shared by board levels: score and star targets, target items, generators,
/// tutorial and background. The campaign, index, type, requirements and rewards read and write
/// levelParameters, so LevelConfig's JSON keys land there.
/// </summary>
public abstract class LevelConfigBoard : LevelConfigAbstract
{
	public int TargetScore;
	public float secondStarKoef;
	public float thirdStarKoef;
	public List<ItemCount> TargetCandies = new List<ItemCount>();
	public List<ItemGeneratorConfig> ItemGenerator = new List<ItemGeneratorConfig>();
	public List<TutorialStep> tutorial = new List<TutorialStep>();
	public int tutorialRandomSeed;
	public string authorEmail;
	public BackgroundKind backgroundKind = BackgroundKind.None;

	public Campaign Campaign
	{
		get { return levelParameters.campaign; }
		set { levelParameters.campaign = value; }
	}

	public int Index
	{
		get { return levelParameters.index; }
		set { levelParameters.index = value; }
	}

	public int IndexTotal
	{
		get { return levelParameters.indexTotal; }
		set { levelParameters.indexTotal = value; }
	}

	public ActionAfterLevelKind actionAfterLevelKind
	{
		get { return levelParameters.actionAfterLevelKind; }
		set { levelParameters.actionAfterLevelKind = value; }
	}

	public string IntroScene
	{
		get { return levelParameters.IntroScene; }
		set { levelParameters.IntroScene = value; }
	}

	public LevelRequirements requirements
	{
		get { return levelParameters.requirements; }
		set { levelParameters.requirements = value; }
	}

	public List<Reward> rewards
	{
		get { return levelParameters.rewards; }
		set { levelParameters.rewards = value; }
	}

	public float dynamicDifficultyBonus
	{
		get { return levelParameters.dynamicDifficultyBonus; }
		set { levelParameters.dynamicDifficultyBonus = value; }
	}

	public float dynamicDifficultyFailInterval
	{
		get { return levelParameters.dynamicDifficultyFailInterval; }
		set { levelParameters.dynamicDifficultyFailInterval = value; }
	}

	public LevelDifficultyCategory levelDifficultyCategory
	{
		get { return levelParameters.levelDifficultyCategory; }
		set { levelParameters.levelDifficultyCategory = value; }
	}

	/// <summary>
	/// One star needs TargetScore; two and three need TargetScore times the star factors.
	/// </summary>
	public override int GetNeededScoreFor(int stars)
	{
		if (stars <= 1)
		{
			return TargetScore;
		}
		return Mathf.RoundToInt(TargetScore * (stars == 2 ? secondStarKoef : thirdStarKoef));
	}

	public CellConfig GetDefaultCell()
	{
		return new CellConfig();
	}

	/// <summary>
	/// Null when the level can be played; otherwise what is wrong with it.
	/// </summary>
	public string GetIntegrityCheckError()
	{
		if (TargetScore <= 0)
		{
			return "TargetScore is 0 in " + name;
		}
		if (!IsMoveLimit && !IsTimeLimit)
		{
			return "No move or time limit in " + name;
		}
		if ((WinCondition == WinCondition.DestroyTargetItems || WinCondition == WinCondition.CollectTargetItems) && TargetCandies.Count == 0)
		{
			return "No target items in " + name;
		}
		return null;
	}
}
