// Stands in for the signed-in user of Unity's social API: the local player of SignIn.LocalPlayer.
// Authenticate always succeeds; LoadFriends gives the setting's friends. A platform (Google Play
// Games) may hand in its own kind of friend profile. Callbacks run at once.
using System;
using System.Linq;
using SignIn;

namespace UnityEngine.SocialPlatforms
{
	internal class UserProfile : IUserProfile
	{
		public UserProfile(string id, string userName)
		{
			this.id = id;
			this.userName = userName;
		}

		public string id { get; private set; }
		public string userName { get; private set; }
		public Texture2D image { get { return null; } }
	}

	internal class LocalUser : ILocalUser
	{
		readonly Func<string, string, IUserProfile> makeProfile;

		public LocalUser(Func<string, string, IUserProfile> makeProfile)
		{
			this.makeProfile = makeProfile;
			friends = new IUserProfile[0];
		}

		public string id { get { return authenticated ? LocalPlayer.Id : "0"; } }
		public string userName { get { return authenticated ? LocalPlayer.Name : string.Empty; } }
		public Texture2D image { get { return null; } }
		public bool authenticated { get; private set; }
		public IUserProfile[] friends { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}

		public void LoadFriends(Action<bool> callback)
		{
			if (authenticated)
				friends = LocalPlayer.Friends.Select(f => makeProfile(f.Key, f.Value)).ToArray();
			callback(authenticated);
		}

		// The player and the friends among ids.
		internal IUserProfile[] Find(string[] ids)
		{
			return LocalPlayer.Friends.Select(f => makeProfile(f.Key, f.Value))
				.Concat(new[] { makeProfile(LocalPlayer.Id, LocalPlayer.Name) })
				.Where(p => ids.Contains(p.id)).ToArray();
		}
	}
}
