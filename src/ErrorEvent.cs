/// <summary>
/// A logged error, warning or exception sent as a statistic.
/// </summary>
public class ErrorEvent : GameStat
{
	public string type;
	public string message;
	public string stackTrace;

	public ErrorEvent(string type, string message, string stackTrace)
	{
		this.type = type;
		this.message = message;
		this.stackTrace = stackTrace;
	}
}
