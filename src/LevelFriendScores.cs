/*
 * Request for friends' scores on one campaign level, and the response that carries them back.
 * CreateRequest builds the request from a Campaign and a level index, returns null when there is
 * no current authentication, and otherwise passes it through Server.WrapRequest for the
 * "integration/friendsScores" endpoint. The response maps each string key to an integer score.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;

public class LevelFriendScoresRequest : AbstractRequest {
	public string campaign;
	public int level;

	public LevelFriendScoresRequest() { }
	/// <summary>
	/// Private, so outside code goes through CreateRequest and its authentication check.
	/// </summary>
	private LevelFriendScoresRequest(string campaign, int level) {
		this.campaign = campaign;
		this.level = level;
	}

	public static new LevelFriendScoresRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static new LevelFriendScoresRequest DeserializeJson(JsonObject source) {
		if (source == null)
			return null;

		LevelFriendScoresRequest result = new LevelFriendScoresRequest() {
			campaign = source.GetString("campaign"),
			level = (int)source.GetLong("level"),
		};
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		var result = new JsonObject();
		result.Add("_t", "LevelFriendScoresRequest");
		if (campaign != null)
			result.Add("campaign", campaign);
		// A zero level is omitted from the JSON, just as a null campaign is.
		if (level != 0)
			result.Add("level", (long)level);
		return result;
	}

	public override string url { get { return "integration/friendsScores"; } }

	public static AbstractRequest CreateRequest(Campaign campaign, int level) {
		if (Auth.currentAuth == null)
			return null;

		// The campaign is sent as its enum name via ToString.
		var request = new LevelFriendScoresRequest(campaign.ToString(), level);
		return Server.WrapRequest(request);
	}
}

public class LevelFriendScoresResponse {
	public Dictionary<string, int> scores;

	public LevelFriendScoresResponse() { }

	public static LevelFriendScoresResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static LevelFriendScoresResponse DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		LevelFriendScoresResponse result = new LevelFriendScoresResponse();
		JsonObject scoresObject = source.GetObject("scores");
		// A missing "scores" object leaves scores null rather than empty.
		if (scoresObject != null) {
			result.scores = new Dictionary<string, int>();
			foreach (KeyValuePair<string, JSONValue> keyValuePair in scoresObject) {
				string score = keyValuePair.Key;
				// Values arrive as JSON longs and are narrowed to int.
				int scoreIndex = (int)keyValuePair.Value.Long;
				result.scores.Add(score, scoreIndex);
			}
		}
		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "LevelFriendScoresResponse");
		if (scores != null) {
			JsonObject scoresObject = new JsonObject();
			foreach (KeyValuePair<string, int> keyValuePair in scores) {
				scoresObject.Add(keyValuePair.Key.ToString(), (long)keyValuePair.Value);
			}
			result.Add("scores", scoresObject);
		}
		return result;
	}
}
