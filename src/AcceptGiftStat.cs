/// <summary>
/// Records one accepted gift as a statistic: the sender, message, item and ruby amounts before,
/// changed and after. It queues the stat and flushes at once instead of waiting for a batch.
/// </summary>
internal class AcceptGiftStat : GameStat
{
    public string senderId;
    public string message;

    public string itemId;
    public int deltaAmount;
    public int finalAmount;

    public int startRubies;
    public int deltaRubies;
    public int finalRubies;

    public static void ReportAcceptGift(string senderId, string message, string itemId, int deltaAmount, int finalAmount, int startRubies, int deltaRubies, int finalRubies)
    {
        var stat = new AcceptGiftStat
            {
                senderId = senderId,
                message = message,
                itemId = itemId,
                deltaAmount = deltaAmount, 
                finalAmount = finalAmount, 
                startRubies = startRubies,
                deltaRubies = deltaRubies,
                finalRubies = finalRubies		
            };

        StatisticCollector.Add(stat);
        // Flush sends nothing while statistics are disabled or the device is offline, and the stat
        // then stays queued for a later flush.
        StatisticCollector.Flush();
    }
}
