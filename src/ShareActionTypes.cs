/// <summary>
/// What a share tells about.
/// </summary>
public enum ShareActionTypes
{
	Win,
	LevelUp,
	BonusDaily,
	BonusPerDay,
	BonusOneTime,
	BonusReferral,
	BonusVip,
	CollectArtifact,
	UnlockMonster,
	UnlockSpell,
	UnlockBuilding,
	UpgradeMonster,
	UpgradeSpell,
	UpgradeBuilding
}
