// Stand-in for the game's server (and the house-ads, community-level and log servers): HTTP on
// 127.0.0.1 at a free port, state in memory, answers computed from what was sent before.
// Spec: the urls that src/'s requests use (see /work/notes/server-urls.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public class GameServerStandIn : IDisposable
	{
		public class Account
		{
			public string partner, uid, token, name, photo, email, password;
			public string save;
			public JsonObject saveInfo;
			public Dictionary<string, int> wealth = new Dictionary<string, int>();
			public List<JsonObject> friends = new List<JsonObject>();
			public List<JsonObject> gifts = new List<JsonObject>();
			public Dictionary<string, long> giftTimers = new Dictionary<string, long>();
			public Dictionary<string, SortedDictionary<int, (int score, int stars)>> wins = new Dictionary<string, SortedDictionary<int, (int score, int stars)>>();
		}

		public class Received
		{
			public string url, body, loginToken;
		}

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		public readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		public readonly List<Received> requests = new List<Received>();
		public readonly List<string> logs = new List<string>();
		public readonly Dictionary<string, JsonObject> sentGifts = new Dictionary<string, JsonObject>();
		public readonly List<JsonObject> levelPatches = new List<JsonObject>();
		public readonly List<JsonObject> specialEvents = new List<JsonObject>();
		public readonly List<JsonObject> customPrices = new List<JsonObject>();
		public readonly List<JsonObject> communityLevels = new List<JsonObject>();
		public readonly List<string> houseAdEvents = new List<string>();
		// Five featured ads and five others: enough for the more-games popup's five landing and four small
		// slots and the ad after them that ends its loading.
		public readonly List<(string package, bool featured, int reward)> houseAds = Enumerable.Range(1, 10).Select(i => ("com.example.game" + i, i <= 5, i == 1 ? 5 : 0)).ToList();
		public string BaseUrl { get; private set; }
		int nextId = 1;
		static readonly long giftPause = (long)TimeSpan.FromHours(24).TotalMilliseconds;

		// port 0: a free one.
		public GameServerStandIn(int port = 0)
		{
			bool free = port == 0;
			for (int attempt = 0; ; attempt++)
			{
				if (free)
				{
					var probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					port = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
				}
				BaseUrl = "http://127.0.0.1:" + port + "/";
				listener.Prefixes.Clear();
				listener.Prefixes.Add(BaseUrl);
				try { listener.Start(); break; }
				catch (HttpListenerException) when (free && attempt < 5) { }
			}
			Task.Run(Loop);
		}

		public void Dispose()
		{
			try { listener.Close(); } catch (ObjectDisposedException) { }
		}

		public Account AccountByToken(string token)
		{
			lock (gate)
				return token == null ? null : accounts.Values.FirstOrDefault(a => a.token == token);
		}

		// url null: all requests, in the order they came.
		public Received[] Requests(string url = null)
		{
			lock (gate)
				return requests.Where(r => url == null || r.url == url).ToArray();
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.WriteLine("GameServer: " + e); try { context.Response.Abort(); } catch (Exception) { } }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string body;
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string path = context.Request.Url.AbsolutePath.Trim('/');
			string token = context.Request.Headers["loginToken"];
			int status = 200;
			string answer;
			string contentType = "application/json";
			lock (gate)
			{
				requests.Add(new Received { url = path, body = body, loginToken = token });
				try
				{
					answer = Handle(path, context.Request.QueryString, body, token, ref contentType);
					if (answer == null)
					{
						status = 404;
						answer = "";
					}
				}
				catch (ServerError e)
				{
					status = e.code >= 400 ? e.code : 200;
					answer = new JsonObject { ["_t"] = "ErrorRequest", ["code"] = e.code, ["error"] = e.Message }.ToJsonString();
				}
			}
			Console.WriteLine("GameServer: " + path + (token != null ? " (signed)" : "") + " -> " + status + " " + (answer.Length > 120 ? answer.Substring(0, 120) + "..." : answer));
			byte[] bytes = path.EndsWith(".png") ? Convert.FromBase64String(Png) : Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		// a 1x1 image for the house-ads banners
		const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==";

		class ServerError : Exception
		{
			public readonly int code;
			public ServerError(string name, int code = 400) : base(name) { this.code = code; }
		}

		static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		static JsonNode Parse(string body)
		{
			try { return string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body); }
			catch (JsonException) { throw new ServerError("InvalidArguments"); }
		}

		static string Str(JsonNode node, string key)
		{
			var value = node is JsonObject o && o.TryGetPropertyValue(key, out var v) ? v : null;
			return value == null ? null : value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
		}

		static long Num(JsonNode node, string key)
		{
			string text = Str(node, key);
			return long.TryParse(text, out long n) ? n : 0;
		}

		string Handle(string path, System.Collections.Specialized.NameValueCollection query, string body, string token, ref string contentType)
		{
			// by game id, signed in or not
			if (path == "customPrices/get" || path == "specialEvents/get")
				return new JsonArray((path == "customPrices/get" ? customPrices : specialEvents).Select(e => e.DeepClone()).ToArray()).ToJsonString();
			if (path.StartsWith("logs"))
			{
				logs.Add(query["s"] ?? body);
				return "ok";
			}
			if (path.EndsWith(".png"))
			{
				contentType = "image/png";
				return "";
			}
			if (path.StartsWith("houseads"))
				return HouseAds(path, query, ref contentType);
			if (path.StartsWith("levels"))
				return Levels(path, query, body, ref contentType);
			JsonNode request = Parse(body);
			switch (path)
			{
				case "account/deviceauth":
					return SignIn(Str(request, "partner") ?? "ANDROID", request);
				case "account/googleadid":
					return SignIn("googleadid", request);
				case "account/fba":
					return SignIn("FACEBOOK", request);
			}
			Account account = AccountByToken(token);
			if (account == null)
				throw new ServerError("AuthenticationException", 401);
			switch (path)
			{
				case "account/deleteAccount":
					accounts.Remove(account.partner + ":" + account.uid);
					return "true";
				case "save/load":
					contentType = "application/octet-stream";
					return account.save ?? "";
				case "save/info":
					if (account.saveInfo == null)
						throw new ServerError("NoSave", 404);
					return account.saveInfo.ToJsonString();
				case "save/save":
					string last = Str(request, "lastSaveHash");
					if (account.saveInfo != null && last != Str(account.saveInfo, "saveHash"))
						throw new ServerError("NewerSaveExists", 409);
					account.save = Str(request, "data");
					account.saveInfo = new JsonObject
					{
						["_t"] = "SaveLogInfo", ["description"] = Str(request, "desc"), ["saveHash"] = Str(request, "currentSaveHash"),
						["createdAt"] = Now, ["format"] = Num(request, "format"),
					};
					return account.saveInfo.ToJsonString();
				case "wealth":
					foreach (JsonNode tx in request is JsonArray list ? list : new JsonArray(request.DeepClone()))
					{
						string type = Str(tx, "type") ?? "RUBIES";
						account.wealth[type] = Balance(account, type) + (int)Num(tx, "delta");
					}
					return "true";
				case "wealth/get":
					return new JsonArray(new[] { "RUBIES", "LIVES", "BONUS_RUBIES", "PREMIUM_ACCOUNT", "NO_ADS" }
						.Select(t => (JsonNode)new JsonObject { ["_t"] = "W", ["type"] = t, ["balance"] = Balance(account, t), ["secondsTillNext"] = 0 }).ToArray()).ToJsonString();
				case "ping":
					var gifts = new JsonArray(account.gifts.Select(g => (JsonNode)g.DeepClone()).ToArray());
					account.gifts.Clear();
					return new JsonObject { ["_t"] = "P", ["gifts"] = gifts, ["sl"] = 0, ["bonuses"] = new JsonArray() }.ToJsonString();
				case "friends/sync":
					account.friends = ((JsonArray)request).Select(f => (JsonObject)f.DeepClone()).ToList();
					return Friends(account);
				case "friends/get":
					return Friends(account);
				case "friends/syncMyInfo":
					account.name = Str(request, "name") ?? account.name;
					account.photo = Str(request, "photo");
					return "true";
				case "friends/gift":
					return Gift(account, request);
				case "friends/info":
					return FriendInfo(Find(Str(request, "uid"), Str(request, "partner")) ?? throw new ServerError("UserNotFound", 404));
				case "player/info":
					return new JsonObject { ["_t"] = "PlayerInfoResponse", ["nick"] = account.name, ["photo"] = account.photo, ["rating"] = Rating(account) }.ToJsonString();
				case "game/levelWin":
					string campaign = Str(request, "campaign");
					int level = (int)Num(request, "level"), score = (int)Num(request, "scores"), stars = (int)Num(request, "stars");
					if (!account.wins.TryGetValue(campaign, out var levels))
						account.wins[campaign] = levels = new SortedDictionary<int, (int score, int stars)>();
					levels.TryGetValue(level, out var best);
					levels[level] = (Math.Max(best.score, score), Math.Max(best.stars, stars));
					return "true";
				case "game/getStars":
					var byCampaign = new JsonObject();
					foreach (var c in account.wins)
						byCampaign[c.Key] = new JsonObject(c.Value.Select(l => KeyValuePair.Create(l.Key.ToString(), (JsonNode)l.Value.stars)));
					return new JsonObject { ["_t"] = "GetStarsResponse", ["stars"] = byCampaign }.ToJsonString();
				case "integration/friendsScores":
					var scores = new JsonObject();
					foreach (Account a in FriendAccounts(account).Append(account))
						if (a.wins.TryGetValue(Str(request, "campaign") ?? "", out var won) && won.TryGetValue((int)Num(request, "level"), out var result))
							scores[a.uid] = result.score;
					return new JsonObject { ["_t"] = "LevelFriendScoresResponse", ["scores"] = scores }.ToJsonString();
				case "game/levelConfigPatchNew":
					long known = Num(request, "patch");
					var patches = levelPatches.Where(l => Num(l, "patchVersion") > known).ToList();
					return new JsonObject
					{
						["_t"] = "LevelConfigPatchResponse", ["patchVersion"] = patches.Select(l => Num(l, "patchVersion")).DefaultIfEmpty(known).Max(),
						["levels"] = new JsonArray(patches.Select(l => l.DeepClone()).ToArray()),
					}.ToJsonString();
				case "gcm/registerv3":
				case "gcm/unregister":
				case "payment":
				case "task/updateStatus":
					return "true";


			}
			return null;
		}

		static int Balance(Account account, string type)
		{
			return account.wealth.TryGetValue(type, out int n) ? n : 0;
		}

		string SignIn(string partner, JsonNode request)
		{
			string uid = Str(request, "uid");
			if (string.IsNullOrEmpty(uid))
				throw new ServerError("InvalidArguments");
			string key = partner + ":" + uid, email = Str(request, "email"), password = Str(request, "password");
			Account account = string.IsNullOrEmpty(email) ? null : accounts.Values.FirstOrDefault(a => a.email == email);
			if (account != null && account.password != password)
				throw new ServerError("LoginCredentialsWrong", 403);
			bool isNew = account == null && !accounts.TryGetValue(key, out account);
			if (isNew)
				accounts[key] = account = new Account { partner = partner, uid = uid, name = uid, email = email, password = password };
			account.token = Guid.NewGuid().ToString("N");
			long nextDay = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds();
			return new JsonObject
			{
				["_t"] = "LoginToken", ["loginToken"] = account.token, ["data"] = Str(request, "data"),
				["bonuses"] = new JsonArray(), ["newAccount"] = isNew, ["nextDayServerTime"] = nextDay,
			}.ToJsonString();
		}

		Account Find(string uid, string partner = null)
		{
			return accounts.Values.FirstOrDefault(a => a.uid == uid && (partner == null || a.partner == partner))
				?? accounts.Values.FirstOrDefault(a => a.uid == uid);
		}

		IEnumerable<Account> FriendAccounts(Account account)
		{
			return account.friends.Select(f => Find(Str(f, "uid"))).Where(a => a != null);
		}

		string Friends(Account account)
		{
			var list = new JsonArray();
			foreach (JsonObject synced in account.friends)
			{
				string uid = Str(synced, "uid");
				Account friend = Find(uid);
				if (friend == null)
					continue;
				var requestData = new JsonObject();
				foreach (var timer in account.giftTimers.Where(t => t.Key.StartsWith(uid + ":") && t.Value > Now))
					requestData[timer.Key.Substring(uid.Length + 1)] = timer.Value;
				account.giftTimers.TryGetValue(uid + ":LIFE", out long lifeAt);
				list.Add(new JsonObject
				{
					["_t"] = "FriendInfo", ["uid"] = uid, ["name"] = Str(synced, "name") ?? friend.name, ["lastName"] = Str(synced, "lastName"),
					["photo"] = Str(synced, "photo") ?? friend.photo, ["online"] = friend.token != null, ["giftAfter"] = Math.Max(0, lifeAt - Now),
					["requestData"] = requestData,
				});
			}
			return new JsonObject { ["_t"] = "GetFriendsResponse", ["friends"] = list }.ToJsonString();
		}

		void Queue(Account from, Account to, string type, string data)
		{
			var gift = new JsonObject
			{
				["_t"] = "GiftResponse", ["id"] = (nextId++).ToString(), ["type"] = type, ["uid"] = from.uid, ["sender"] = from.name, ["data"] = data, ["date"] = Now,
			};
			sentGifts[Str(gift, "id")] = gift;
			to.gifts.Add(gift);
		}

		string Gift(Account account, JsonNode request)
		{
			string type = Str(request, "type"), id = Str(request, "id"), data = Str(request, "data");
			sentGifts.TryGetValue(id ?? "", out JsonObject answered);
			Account requester = answered == null ? null : Find(Str(answered, "uid"));
			switch (type)
			{
				case "ACCEPT":
					if (requester != null && Str(answered, "type") == "GIFT")
						Queue(account, requester, "LIFE", data);
					else if (requester != null && Str(answered, "type") == "UNLOCK")
						Queue(account, requester, "UNLOCK_ACCEPTED", data);
					sentGifts.Remove(id);
					break;
				case "REJECT":
					sentGifts.Remove(id ?? "");
					break;
				default:
					foreach (JsonNode uid in request["uids"] as JsonArray ?? new JsonArray())
					{
						Account to = Find(uid.GetValue<string>());
						if (to == null)
							continue;
						Queue(account, to, type, data);
						account.giftTimers[to.uid + ":" + type] = Now + giftPause;
					}
					break;
			}
			return Friends(account);
		}

		string FriendInfo(Account account)
		{
			var campaigns = new JsonObject();
			foreach (var c in account.wins)
				campaigns[c.Key] = new JsonObject
				{
					["levelScores"] = new JsonObject(c.Value.Select(l => KeyValuePair.Create(l.Key.ToString(), (JsonNode)l.Value.score))),
					["lastLevel"] = c.Value.Keys.Max(),
				};
			return new JsonObject
			{
				["_t"] = "FriendInfoResponse", ["name"] = account.name, ["online"] = account.token != null, ["livesAmount"] = Balance(account, "LIVES"),
				["rating"] = Rating(account), ["campaigns"] = new JsonObject { ["levels"] = campaigns },
			}.ToJsonString();
		}

		static int Rating(Account account)
		{
			return account.wins.Values.Sum(c => c.Values.Sum(l => l.stars));
		}

		// house ads: loadmoregames.php (all banners, then "zero": the end), loadbanner.php?load=N (banner N) or an event (clicked, installcheck, impressieok).
		string HouseAds(string path, System.Collections.Specialized.NameValueCollection query, ref string contentType)
		{
			contentType = "text/xml";
			string Banner((string package, bool featured, int reward) ad, int n) =>
				"<banner><packed>" + ad.package + "</packed><featured>" + (ad.featured ? 1 : 0) + "</featured><image>" + BaseUrl + "houseads/" + n + ".png</image><icon>"
				+ BaseUrl + "houseads/" + n + ".png</icon><spotid>" + query["spotid"] + "</spotid><adid>" + n + "</adid><link>market://details?id=" + ad.package
				+ "</link><reward>" + ad.reward + "</reward><showtimeout>1</showtimeout></banner>";
			if (path.EndsWith("loadmoregames.php"))
				return "<banners>" + string.Concat(houseAds.Select(Banner)) + "<banner><packed>zero</packed><featured>0</featured></banner></banners>";
			if (query["load"] == null)
			{
				houseAdEvents.Add(string.Join("&", query.AllKeys.Select(k => k + "=" + query[k])));
				return "ok";
			}
			return houseAds.Count == 0 ? "<banner><packed>zero</packed></banner>" : Banner(houseAds[int.Parse(query["load"]) % houseAds.Count], int.Parse(query["load"]) % houseAds.Count);
		}

		// community levels: ?action=publish (form field level), getRandomChecked/Unchecked, markAsChecked/rateAsChecked, markAsBanned/rateAsBanned, rate.
		string Levels(string path, System.Collections.Specialized.NameValueCollection query, string body, ref string contentType)
		{
			contentType = "text/plain";
			string action = query["action"];
			JsonObject level = communityLevels.FirstOrDefault(l => Str(l, "id") == query["uid"]);
			switch (action)
			{
				case "publish":
					string text = System.Web.HttpUtility.ParseQueryString(body)["level"];
					var published = Parse(text) as JsonObject ?? throw new ServerError("InvalidArguments");
					if (string.IsNullOrEmpty(Str(published, "id")))
						published["id"] = "server" + nextId++;
					published["author"] = query["account"];
					communityLevels.Add(published);
					return "ok";
				case "getRandomChecked":
				case "getRandomUnchecked":
					bool wantChecked = action == "getRandomChecked";
					var found = communityLevels.Where(l => (bool?)l["checked"] == wantChecked || (l["checked"] == null && !wantChecked)).Where(l => l["banned"] == null).ToList();
					return found.Count == 0 ? "" : found[Random.Shared.Next(found.Count)].ToJsonString();
				case "markAsChecked":
				case "rateAsChecked":
					if (level != null) level["checked"] = true;
					return "ok";
				case "markAsBanned":
				case "rateAsBanned":
					if (level != null) level["banned"] = true;
					return "ok";
				case "rate":
					if (level != null) level["rating"] = (int)Num(level, "rating") + int.Parse(query["rating"] ?? "0");
					return "ok";
			}
			return null;
		}
	}
}
