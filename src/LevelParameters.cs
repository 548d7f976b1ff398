/*
 * Serializable description of one level: its place in a campaign, intro scene, type, requirements,
 * rewards and difficulty settings.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class LevelParameters{

	public LevelConfigAbstract levelConfig;
	public int indexTotal;
	public Campaign campaign;
	public int index;
	public string IntroScene = string.Empty;
	public LevelType levelType;
	public ActionAfterLevelKind actionAfterLevelKind;
	public LevelRequirements requirements;
	public LevelRequirements requirementsAutomatic;
	public List<Reward> rewards;
	public float dynamicDifficultyBonus;
	public float dynamicDifficultyFailInterval;
	public LevelDifficultyCategory levelDifficultyCategory;

	/// <summary>
	/// The body is empty, so calling it before a save has no effect.
	/// </summary>
	public void BeforeSave() {	
	}

}
