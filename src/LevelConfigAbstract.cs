using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every level config component. The campaign, index, type, requirements and rewards live
/// in levelParameters; the goal and the limits are plain fields, a limit of 0 meaning none.
/// </summary>
public abstract class LevelConfigAbstract : MonoBehaviour
{
	public WinCondition WinCondition;
	public int MoveLimit;
	public int TimeLimit;
	public int version;
	public int patchVersion;
	public string id;
	public string author;
	public string description;
	public LevelParameters levelParameters = new LevelParameters();

	/// <summary>
	/// Set by the game logic when a win completes this level for the first time.
	/// </summary>
	internal bool firstCompletion;

	protected LevelConfigAbstract()
	{
		levelParameters.levelConfig = this;
	}

	public abstract string GetLostTargetText(LostCondition lostCondition);
	public abstract string GetShortTargetText();
	public abstract string GetFullTargetText();
	public abstract string Serialize();
	public abstract string GetStructureHash();
	public abstract string GetFullHash();
	public abstract int GetNeededScoreFor(int stars);

	public LevelType levelType
	{
		get { return levelParameters.levelType; }
		set { levelParameters.levelType = value; }
	}

	public LevelRequirements requirementsAutomatic
	{
		get { return levelParameters.requirementsAutomatic; }
		set { levelParameters.requirementsAutomatic = value; }
	}

	public string Name
	{
		get { return name; }
	}

	public bool IsMoveLimit
	{
		get { return MoveLimit > 0; }
	}

	public bool IsTimeLimit
	{
		get { return TimeLimit > 0; }
	}

	public virtual IEnumerable<WinCondition> AllWinConditions
	{
		get
		{
			if (WinCondition != WinCondition.None)
			{
				yield return WinCondition;
			}
		}
	}

	public virtual void Check()
	{
	}

	/// <summary>
	/// Build index of the scene that plays this level; below 0, GetSceneString names the scene.
	/// </summary>
	public virtual int GetScene()
	{
		return (int)Scenes.Game;
	}

	public virtual string GetSceneString()
	{
		return string.Empty;
	}

	public virtual string GetWinConditionDescription()
	{
		return "Level: " + levelParameters.index + " " + WinCondition;
	}

	public int GetMoveLimit()
	{
		return MoveLimit;
	}

	public float GetTimeLimit()
	{
		return TimeLimit;
	}

	public void SetCampaignIndex(Campaign campaign, int index)
	{
		levelParameters.campaign = campaign;
		levelParameters.index = index;
	}

	/// <summary>
	/// Never null: a level without requirements gets an empty set.
	/// </summary>
	public LevelRequirements GetRequirements()
	{
		return levelParameters.requirements ?? new LevelRequirements();
	}

	public LevelRequirements GetAutoUnlockRequirements()
	{
		return levelParameters.requirementsAutomatic ?? new LevelRequirements();
	}

	public Race GetRace()
	{
		return The.campaignSetup.GetRace(levelParameters.campaign);
	}
}
