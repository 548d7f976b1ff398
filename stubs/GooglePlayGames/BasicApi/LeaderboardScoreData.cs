// Stands in for Google Play Games' LeaderboardScoreData: the scores of a leaderboard page.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class LeaderboardScoreData
	{
		public IScore[] Scores { get; internal set; } = new IScore[0];
	}
}
