// Stands in for the Facebook SDK's FB class: signs in the local player (SignIn.LocalPlayer) and
// answers the graph calls the game makes (/me, /me/friends, /me/scores, /{app}/scores) from that
// player and their friends. Scores posted to /me/scores are kept for the process. Callbacks run at
// once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using SignIn;

namespace Facebook.Unity
{
	public static class FB
	{
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static string AppId
		{
			get { return "local-app"; }
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Signs in at once with no dialog and grants every permission asked for, whereas the
		/// Facebook SDK lets the user cancel or decline.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
		{
			var token = new AccessToken(Guid.NewGuid().ToString("N"), LocalPlayer.Id, DateTime.Now.AddDays(60));
			AccessToken.CurrentAccessToken = token;
			Answer(callback, new Dictionary<string, object> { { "access_token", token.TokenString }, { "user_id", token.UserId }, { "granted_permissions", permissions } });
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// Nothing goes to the Graph API: any other path gets an empty data list here, rather than
		/// the server's answer or an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback = null, IDictionary<string, string> formData = null)
		{
			string path = query.Split('?')[0].TrimEnd('/');
			object answer;
			if (path == "/me")
				answer = new Dictionary<string, object> { { "id", LocalPlayer.Id }, { "first_name", LocalPlayer.Name }, { "name", LocalPlayer.Name }, { "locale", CultureInfo.CurrentCulture.Name.Replace('-', '_') } };
			else if (path == "/me/friends")
				answer = new { data = LocalPlayer.Friends.Select(f => new { id = f.Key, first_name = f.Value, name = f.Value, installed = true }) };
			else if (path == "/me/scores" && method == HttpMethod.POST)
			{
				long score;
				string value;
				bool stored = formData != null && formData.TryGetValue("score", out value) && long.TryParse(value, out score) && Store(score);
				answer = new { success = stored };
			}
			else if (path == "/" + AppId + "/scores" || path == "/me/scores")
				answer = new { data = scores.Select(s => new { user = new { id = s.Key, name = NameOf(s.Key) }, score = s.Value }) };
			else
				answer = new { data = new object[0] };
			Answer(callback, answer);
		}

		/// <summary>
		/// No request dialog opens and the result always succeeds, whereas in the Facebook SDK the
		/// user may cancel.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IResult> callback)
		{
			Answer(callback, new { request = Guid.NewGuid().ToString("N"), to = to ?? LocalPlayer.Friends.Select(f => f.Key) });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IResult> callback)
		{
			Answer(callback, new { postId = LocalPlayer.Id + "_" + Guid.NewGuid().ToString("N") });
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IResult> callback)
			{
				Answer(callback, new { didComplete = true });
			}
		}

		static bool Store(long score)
		{
			scores[LocalPlayer.Id] = score;
			return true;
		}

		static string NameOf(string id)
		{
			if (id == LocalPlayer.Id)
				return LocalPlayer.Name;
			return LocalPlayer.Friends.Where(f => f.Key == id).Select(f => f.Value).FirstOrDefault() ?? id;
		}

		static void Answer(FacebookDelegate<IResult> callback, object answer)
		{
			if (callback != null)
				callback(new Result(JsonSerializer.Serialize(answer)));
		}
	}
}
