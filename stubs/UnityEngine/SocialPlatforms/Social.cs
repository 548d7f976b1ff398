// Stands in for UnityEngine.Social: the social platform of the local player (SignIn.LocalPlayer).
// Scores and achievement progress are printed and accepted while signed in; there is no UI to show.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		internal static LocalUser user = new LocalUser((id, name) => new UserProfile(id, name));

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(user.Find(userIDs));
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: score " + score + " on leaderboard " + board);
			callback(user.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: achievement " + achievementID + " progress " + progress);
			callback(user.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements UI (not shown)");
		}
	}
}
