// Stands in for Google Play Games (GooglePlayGames): Activate makes Social.localUser the Play Games
// user, whose friends are PlayGamesUserProfiles of SignIn.LocalPlayer's friends. No UI is shown.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
			{
				Instance = new PlayGamesPlatform();
				Social.user = new LocalUser((id, name) => new PlayGamesUserProfile(id, name));
			}
			return Instance;
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("PlayGames: leaderboard UI " + leaderboardId + " (not shown)");
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGames: achievements UI (not shown)");
		}
	}

	public class PlayGamesUserProfile : IUserProfile
	{
		internal PlayGamesUserProfile(string id, string userName)
		{
			this.id = id;
			this.userName = userName;
		}

		public string id { get; private set; }
		public string userName { get; private set; }
		public Texture2D image { get { return null; } }
		public string AvatarURL { get { return string.Empty; } }
	}
}
