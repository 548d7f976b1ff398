/// <summary>
/// The kind of a level: Normal, Requirements, Bonus or BonusLevel.
/// </summary>
public enum LevelType
{
	Normal,
	Requirements,
	Bonus,
	BonusLevel
}
