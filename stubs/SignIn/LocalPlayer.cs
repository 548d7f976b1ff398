// Stands in for the account behind every sign-in SDK stand-in (Facebook, Google Play Games, Social /
// Game Center, Kakao, Amazon): one local player and their friends, read from the environment each time:
// SIGNIN_PLAYER_ID (default "local-player"), SIGNIN_PLAYER_NAME (default "Player") and
// SIGNIN_FRIENDS ("id:name,id:name"; default none).
using System;
using System.Collections.Generic;

namespace SignIn
{
	internal static class LocalPlayer
	{
		public static string Id
		{
			get { return Setting("SIGNIN_PLAYER_ID", "local-player"); }
		}

		public static string Name
		{
			get { return Setting("SIGNIN_PLAYER_NAME", "Player"); }
		}

		// Friends as (id, name); an entry without a name uses its id.
		public static List<KeyValuePair<string, string>> Friends
		{
			get
			{
				var friends = new List<KeyValuePair<string, string>>();
				foreach (var entry in Setting("SIGNIN_FRIENDS", string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				{
					int colon = entry.IndexOf(':');
					string id = colon < 0 ? entry : entry.Substring(0, colon).Trim();
					friends.Add(new KeyValuePair<string, string>(id, colon < 0 ? id : entry.Substring(colon + 1).Trim()));
				}
				return friends;
			}
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}
	}
}
