/// <summary>
/// A friend was invited; maxLevel is the player's highest unlocked level.
/// </summary>
public class InviteFriendStat : GameStat
{
	public string friendUid;
	public int friendCount;
	public int totalInvitedCount;
	public int maxLevel;

	public static void ReportFriendInvited(string friendUid, int friendCount, int totalInvitedCount)
	{
		CampaignLevelIndex maxLevel = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		Report(new InviteFriendStat
		{
			friendUid = friendUid,
			friendCount = friendCount,
			totalInvitedCount = totalInvitedCount,
			maxLevel = maxLevel != null ? maxLevel.GetTotalIndex() : 0
		});
	}
}
