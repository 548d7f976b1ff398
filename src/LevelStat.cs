/// <summary>
/// Result of a level, or a support message (comment and raw) sent the same way.
/// </summary>
public class LevelStat : GameStat
{
	public int indexTotal;
	public bool win;
	public bool wasCompleted;
	public int score;
	public int stars;
	public int usedBoosters;
	public int startingRubies;
	public int deltaRubies;
	public int finalRubies;
	public string comment;
	public string raw;

	/// <summary>
	/// Reports how the current level ended; wasCompleted tells whether it had been won before, so
	/// the game logic calls this before it records a win.
	/// </summary>
	public static void ReportLevelEnd(bool win, int score, int usedBoosters, int startingRubies)
	{
		LevelConfigAbstract level = The.levelAbstract;
		int finalRubies = Wealth.Get(WealthType.RUBIES);
		Report(new LevelStat
		{
			indexTotal = level != null ? level.levelParameters.indexTotal : 0,
			win = win,
			wasCompleted = level != null && The.progress != null && ProgressLogic.IsLevelCompleted(level),
			score = score,
			stars = win && level != null ? ProgressLogic.GetStars(level, score) : 0,
			usedBoosters = usedBoosters,
			startingRubies = startingRubies,
			deltaRubies = finalRubies - startingRubies,
			finalRubies = finalRubies
		});
	}
}
