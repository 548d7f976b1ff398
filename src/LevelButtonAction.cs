/// <summary>
/// Choices of what a level button does, from nothing to starting the level.
/// </summary>
public enum LevelButtonAction
{
	NoAction,
	StartLevel,
	ShowLevelRequirements,
	ShowLevelUnlock,
	ShowBonusPopupStart,
	ShowBonusPopupLocked
}
