/// <summary>
/// A level gate was passed, with the rubies it cost.
/// </summary>
public class PassGateStat : GameStat
{
	public string gatePassed;
	public int startingRubies;
	public int deltaRubies;
	public int finalRubies;

	public static void ReportPassGateStat(string gatePassed, int startingRubies, int deltaRubies, int finalRubies)
	{
		Report(new PassGateStat
		{
			gatePassed = gatePassed,
			startingRubies = startingRubies,
			deltaRubies = deltaRubies,
			finalRubies = finalRubies
		});
	}
}
