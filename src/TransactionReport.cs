/// <summary>
/// Reports each wealth change to analytics, next to the report that goes to the game server.
/// </summary>
public static class TransactionReport
{
	public static void ReportConsume(WealthType resourceType, int amount, int balance, TransactionType txType)
	{
		StatisticCollector.SendEventHit("Wealth", resourceType + " " + txType, "balance " + balance, amount);
	}
}
