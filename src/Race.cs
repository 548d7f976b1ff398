/// <summary>
/// Races a player can pick; None means random.
/// </summary>
public enum Race
{
	None
}
