// Stands in for Unity's Game Center platform (UnityEngine.SocialPlatforms.GameCenter): there is no
// Game Center UI; requests are printed, and resetting achievements succeeds.
using System;

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
		}

		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			Debug.Log("GameCenter: leaderboard UI " + leaderboardID + " (" + timeScope + ", not shown)");
		}

		public static void ResetAllAchievements(Action<bool> callback)
		{
			callback(true);
		}
	}
}
