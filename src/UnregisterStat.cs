/// <summary>
/// The player deleted the account, with the highest level reached and the rubies left.
/// </summary>
public class UnregisterStat : GameStat
{
	public int maxLevel;
	public int goldAmount;

	public static void ReportUnregisterStat(int maxLevel, int goldAmount)
	{
		Report(new UnregisterStat
		{
			maxLevel = maxLevel,
			goldAmount = goldAmount
		});
	}
}
