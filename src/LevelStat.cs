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
}
