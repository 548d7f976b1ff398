/// <summary>
/// Three sale zones, WIN, LOSE and LIFE, valued 0 to 2.
/// </summary>
public enum SpecialSaleZone
{
	WIN,
	LOSE,
	LIFE
}
