// Stands in for Unity's social API types (UnityEngine.SocialPlatforms): profiles, the local user,
// scores and leaderboard time scopes.
using System;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope
	{
		AllTime
	}

	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
	}
}
