/// <summary>
/// A level started, with the life it took and the gold balance.
/// </summary>
public class StartLevelStat : GameStat
{
	public int level;
	public int maxLevel;
	public int livesDelta;
	public int livesCount;
	public int goldStart;
	public int goldDelta;
	public int goldFinal;
}
