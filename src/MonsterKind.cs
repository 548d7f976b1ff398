/// <summary>
/// Monsters shown as a player's face or unit; None is the generic one.
/// </summary>
public enum MonsterKind
{
	None
}
