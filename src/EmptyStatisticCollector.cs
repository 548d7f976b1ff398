/// <summary>
/// Reporter for statistics kinds this build cannot send: it drops everything.
/// </summary>
public class EmptyStatisticCollector : AbstractStatisticReporter
{
	public override void Init()
	{
	}

	public override void Write(GameUpdate gameUpdate)
	{
	}

	public override void Shutdown()
	{
	}

	public override void SetUserId(string userId)
	{
	}
}
