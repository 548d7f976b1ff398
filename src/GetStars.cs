/*
 * Fetches the player's star counts from "game/getStars". The request carries only its type tag,
 * and the response holds stars per level, grouped by campaign. Deserializing turns each campaign
 * key back into a Campaign by enum name and each level key into an int index, and serializing
 * reverses this with ToString on both.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetStarsRequest : AbstractRequest {
	public GetStarsRequest() { }
	public static new GetStarsRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static new GetStarsRequest DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		return new GetStarsRequest();
	}
	public override string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		return new JsonObject() { { "_t", "GetStarsRequest" }, };
	}

	public override string url { get { return "game/getStars"; } }

	/// <summary>
	/// Takes no input, so every call builds an identical request.
	/// </summary>
	public static AbstractRequest GetGetStarsRequest() {
		return Server.WrapRequest(new GetStarsRequest());
	}
}

public class GetStarsResponse {
	public Dictionary<Campaign, Dictionary<int, int>> stars;

	public GetStarsResponse() { }

	public static GetStarsResponse Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	public static GetStarsResponse DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		GetStarsResponse result = new GetStarsResponse();
		JsonObject starsObject = source.GetObject("stars");
		if (starsObject != null) {
			result.stars = new Dictionary<Campaign, Dictionary<int, int>>();
			foreach (KeyValuePair<string, JSONValue> keyValuePair in starsObject) {
				// Empty or unparsable campaign keys fall back to Campaign.None after logging; when
				// several keys map to the same campaign, only the first one is kept.
				Campaign campaign = Campaign.None;
				try {
					string campaignJSON = Utils.DecodeEncodedNonAsciiCharacters(keyValuePair.Key);
					if (campaignJSON != String.Empty)
						campaign = (Campaign)Enum.Parse(typeof(Campaign), campaignJSON);
				}
				catch (System.Exception _ex) {
					Debug.LogError("Enum parse error " + _ex);
				}
				Dictionary<int, int> nested = new Dictionary<int, int>();
				// Each campaign value must be a JSON object of level-to-stars pairs.
				foreach(KeyValuePair<string, JSONValue> nestedPair in keyValuePair.Value.Obj) {
					int levelIndex;
					// "+3" gives level 3; a key that fails to parse becomes 0.
					Int32.TryParse(nestedPair.Key.TrimStart(new char[]{'+'}), out levelIndex);
					int stars = (int)nestedPair.Value.Long;
					nested.Add(levelIndex, stars);
				}
				if (!result.stars.ContainsKey(campaign))
					result.stars.Add(campaign, nested);
			}
		}
		return result;
	}
	public string Serialize() {
		return SerializeJson().ToString();
	}
	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "GetStarsResponse");
		if (stars != null) {
			JsonObject starsObject = new JsonObject();
			foreach (KeyValuePair<Campaign, Dictionary<int, int>> keyValuePair in stars) {
				JsonObject nested = new JsonObject();
				foreach(KeyValuePair<int, int> nestedPair in keyValuePair.Value) {
					nested.Add(nestedPair.Key.ToString(), (long)nestedPair.Value);
				}
				// Campaign keys are written as enum names, matching what DeserializeJson parses.
				starsObject.Add(keyValuePair.Key.ToString(), nested);
			}
			result.Add("stars", starsObject);
		}
		return result;
	}
}
