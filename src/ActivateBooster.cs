/// <summary>
/// A booster used in a level, with the player's rubies since the level started.
/// </summary>
public class ActivateBooster : GameStat
{
	/// <summary>
	/// Collects a booster's use in a level as a stat and reports it, with the ruby balance now
	/// against the balance when the level started.
	/// </summary>
	public int indexTotal;
	public string boosterName;
	public int usedAmount;
	public int finalAmount;
	public int score;
	public int startingRubies;
	public int deltaRubies;
	public int finalRubies;

	public static void CollectBoosterStat(int indexTotal, string boosterName, int usedAmount, int finalAmount, int score)
	{
		int finalRubies = Wealth.Get(WealthType.RUBIES);
		// Without a running game logic, the start value is the current value, so deltaRubies is 0.
		// Example: 12 rubies now and 15 at the start gives -3.
		int startingRubies = The.gameLogicAbstract != null ? The.gameLogicAbstract.startingRubies : finalRubies;
		Report(new ActivateBooster
		{
			indexTotal = indexTotal,
			boosterName = boosterName,
			usedAmount = usedAmount,
			finalAmount = finalAmount,
			score = score,
			startingRubies = startingRubies,
			deltaRubies = finalRubies - startingRubies,
			finalRubies = finalRubies
		});
	}
}
