/// <summary>
/// An item bought with rubies.
/// </summary>
public class PurchaseItemStat : GameStat
{
	public string item;
	public int level;
	public int deltaAmount;
	public int finalAmount;
	public int startRubies;
	public int deltaRubies;
	public int finalRubies;
}
