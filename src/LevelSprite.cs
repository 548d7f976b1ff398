/// <summary>
/// States a level's map icon can show: hidden, locked, current or done, for plain,
/// requirement-gated and bonus levels.
/// </summary>
public enum LevelSprite
{
	Hidden,
	LevelMapLocked,
	LevelMapCurrent,
	LevelMapDone,
	LevelMapRequirementsLocked,
	LevelMapRequirementsLockedMet,
	LevelMapRequirementsCurrentLocked,
	LevelMapRequirementsCurrentMet,
	LevelMapRequirementsCurrentUnlocked,
	LevelMapRequirementsDone,
	BonusLevelLocked,
	BonusLevelCurrent,
	BonusLevelDone
}
