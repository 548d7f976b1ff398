/// <summary>
/// Gold packs sold for rubies; this game sells none.
/// </summary>
public enum GoldPack
{
	None
}
