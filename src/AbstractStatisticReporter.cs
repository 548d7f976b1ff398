/// <summary>
/// A receiver of the game's statistics. StatisticCollector creates one per StatisticsKind in
/// The.setup, calls Init once and hands every flushed GameUpdate to Write.
/// </summary>
public abstract class AbstractStatisticReporter
{
	public abstract void Init();

	public abstract void Write(GameUpdate gameUpdate);

	public abstract void Shutdown();

	public abstract void SetUserId(string userId);
}
