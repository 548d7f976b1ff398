/*
 * Asks the server for level-setting patches and carries the answer back. The request names the
 * game and the current patch number, and gives a list of level numbers under each integer key. The
 * response returns a patch version and a list of per-level patches, each giving a campaign, level,
 * move count, time and its own patch version. All three types write a "_t" tag and skip zero or
 * null fields, and reading them back expects the same key names. CreateRequest builds and wraps
 * the request in one step.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelConfigPatchRequest : AbstractRequest {
	public string game;
	public int patch;
	/// <summary>
	/// DeserializeJson reads the keys back under the name campaign; each key maps to a list of ints
	/// sent as a JSON array.
	/// </summary>
	public Dictionary<int, List<int>> versions;

	public LevelConfigPatchRequest() { }
	/// <summary>
	/// Private, so instances with data come from CreateRequest; the parameterless constructor
	/// serves DeserializeJson.
	/// </summary>
	private LevelConfigPatchRequest(string game, Dictionary<int, List<int>> versions, int patch) {
		this.game = game;
		this.patch = patch;
		this.versions = versions;
	}

	public static new LevelConfigPatchRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static new LevelConfigPatchRequest DeserializeJson(JsonObject source) {
		if (source == null)
			return null;

		LevelConfigPatchRequest result = new LevelConfigPatchRequest() {
			game = source.GetString("game"),
			patch = (int)source.GetLong("patch"),
		};
		JsonObject versionsObject = source.GetObject("versions");
		if (versionsObject != null) {
			result.versions = new Dictionary<int, List<int>>();
			foreach (KeyValuePair<string, JSONValue> keyValuePair in versionsObject) {
				int campaign;
				// Strips a leading '+' before parsing; on failure the key becomes 0, and a second
				// failing key would make the Add below throw.
				Int32.TryParse(keyValuePair.Key.TrimStart(new char[]{'+'}), out campaign);
				List<int> levels = new List<int>();
				// The value must be a JSON array of numbers, each narrowed from long to int.
				foreach (JSONValue jSONValue in keyValuePair.Value.Array) {
					int level = (int)jSONValue.Long;
					levels.Add(level);
				}
				result.versions.Add(campaign, levels);
			}
		}
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "LevelConfigPatchRequest");
		if (game != null)
			result.Add("game", game);
		// A patch number of 0 is left out of the body.
		if (patch != 0)
			result.Add("patch", (long)patch);
		if (versions != null) {
			JsonObject versionsObject = new JsonObject();
			foreach(KeyValuePair<int, List<int>> keyValuePair in versions) {
				JSONArray versionsObject2 = new JSONArray();
				foreach (int item in keyValuePair.Value) {
					versionsObject2.Add((long)item);
				}
				versionsObject.Add(keyValuePair.Key.ToString(), versionsObject2);
			}
			result.Add("versions", versionsObject);
		}
		return result;
	}

	public override string url { get { return "game/levelConfigPatchNew"; } }

	/// <summary>
	/// Unlike the friend-score and GCM requests, this one is wrapped without checking
	/// Auth.currentAuth.
	/// </summary>
	public static AbstractRequest CreateRequest(string game, Dictionary<int, List<int>> versions, int patch) {
		LevelConfigPatchRequest request = new LevelConfigPatchRequest(game, versions, patch);
		
		return Server.WrapRequest(request);
	}
}

public class LevelConfigPatchResponse {
	public int patchVersion;
	public List<LevelConfigPatch> levels;

	public LevelConfigPatchResponse() { }

	public static LevelConfigPatchResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static LevelConfigPatchResponse DeserializeJson(JsonObject source) {
		if (source == null)
			return null;

		LevelConfigPatchResponse result = new LevelConfigPatchResponse() {
			patchVersion = (int)source.GetLong("patchVersion"),
		};

		JSONArray levelsArray = source.GetArray("levels");
		if (levelsArray != null) {
			result.levels = new List<LevelConfigPatch>();
			foreach (JSONValue jsonValue in levelsArray) {
				// Each array element is handed to LevelConfigPatch.DeserializeJson through its
				// object view.
				LevelConfigPatch s = LevelConfigPatch.DeserializeJson(jsonValue.Obj);
				result.levels.Add(s);
			}
		}
		return result;
	}
	public string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "LevelConfigPatchResponse");
		if (patchVersion != 0)
			result.Add("patchVersion", (long)patchVersion);
		if (levels != null) {
			JSONArray levelsArray = new JSONArray();
			// Null entries are kept in place as JSON nulls, so the array keeps its length and
			// order.
			foreach (LevelConfigPatch namesSelection in levels) {
				if (namesSelection != null)
					levelsArray.Add(namesSelection.SerializeJson());
				else
					levelsArray.Add(new JSONValue((JsonObject)null));
			}
			result.Add("levels", levelsArray);
		}
		return result;
	}
}

public class LevelConfigPatch {
	public int level;
	public Campaign campaign;
	public int moves;
	public int time;
	public int patchVersion;

	public LevelConfigPatch() { }

	public static LevelConfigPatch Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static LevelConfigPatch DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		LevelConfigPatch result = new LevelConfigPatch();
		result.level = (int)source.GetLong("level");
		// Falls back to Campaign.None when the string is empty or not a Campaign name; parse
		// failures are logged, not thrown.
		result.campaign = Campaign.None;
		try {
			string campaignJSON = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
			if (campaignJSON != String.Empty)
				result.campaign = (Campaign)Enum.Parse(typeof(Campaign), campaignJSON);
		}
		catch (System.Exception _ex) {
			Debug.LogError("Enum parse error " + _ex);
		}
		result.moves = (int)source.GetLong("moves");
		result.time = (int)source.GetLong("time");
		result.patchVersion = (int)source.GetLong("patchVersion");
		return result;
	}
	public string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "LevelConfigPatch");
		if (level != 0)
			result.Add("level", (long)level);
		// The campaign is always written, even as None, through the same encoding the reader
		// decodes.
		result.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString()));
		if (moves != 0)
			result.Add("moves", (long)moves);
		if (time != 0)
			result.Add("time", (long)time);
		if (patchVersion != 0)
			result.Add("patchVersion", (long)patchVersion);
		return result;
	}
}
