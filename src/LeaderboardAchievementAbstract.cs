/// <summary>
/// A leaderboard and achievements service (Game Center, Google Play Games).
/// </summary>
public abstract class LeaderboardAchievementAbstract
{
	public abstract void Init();

	public abstract void Authenticate();

	public abstract void ShowLeaderboard(string leaderboardName);

	public abstract string GetLeaderboardId(Campaign campaign, int levelIndex);

	public abstract string GetAchievementId(string campaign, int index);

	public abstract void ShowUI();
}
