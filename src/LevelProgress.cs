/*
 * Per-level record of best score, failure count, keys, lock state, star count and completion time,
 * written field by field to JSON with a "_t" type tag. Counters that are zero are left out of the
 * output, the state is always written as its enum name, and stars is nullable so that a level
 * whose stars were never set can be told apart. The lock helpers work from state, while completion
 * is judged from the score alone.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class LevelProgress {
	public int MaxScores;
	public int TimesFailed;
	public int Keys;
	public LevelStatus state;
	public int? stars;
	public long completionTime;

	public LevelProgress() {
	}

	public LevelProgress(int maxScores, int stars) {
		MaxScores = maxScores;
		this.stars = stars;
    }

	public static LevelProgress Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelProgress DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		LevelProgress result = new LevelProgress();
		PintHelper.PushMemberName("MaxScores");
		result.MaxScores = (int)source.GetLong("MaxScores");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("TimesFailed");
		result.TimesFailed = (int)source.GetLong("TimesFailed");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Keys");
		result.Keys = (int)source.GetLong("Keys");
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("state");
		// Stays Unknown when the string is empty or fails to parse; a parse failure is only
		// logged.
		result.state = LevelStatus.Unknown;
		try {
			string stateJSON = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("state"));
			if (stateJSON != String.Empty)
				result.state = (LevelStatus)Enum.Parse(typeof(LevelStatus), stateJSON);
		}
		catch (System.Exception _ex) {
			Debug.LogError("Enum parse error " + _ex);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("stars");
		// An absent "stars" key gives null, which StarsInitialized reports as false.
		if (source.ContainsKey("stars")) {
			PintHelper.PushMemberName("stars");
			result.stars = (int)source.GetLong("stars");
			PintHelper.PopMemberName();
		}
		else
			result.stars = null;
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("completionTime");
		result.completionTime = source.GetLong("completionTime");
		PintHelper.PopMemberName();
		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "LevelProgress");
		PintHelper.PushMemberName("MaxScores");
		if (MaxScores != 0)
			result.Add("MaxScores", (long)MaxScores);
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("TimesFailed");
		if (TimesFailed != 0)
			result.Add("TimesFailed", (long)TimesFailed);
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("Keys");
		if (Keys != 0)
			result.Add("Keys", (long)Keys);
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("state");
		// State is written even when Unknown, so every serialized entry carries it.
		result.Add("state", Utils.EncodeNonAsciiCharacters(state.ToString()));
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("stars");
		if (stars != null) {
			PintHelper.PushMemberName("stars");
			if (stars.HasValue)
				result.Add("stars", (long)stars.Value);
			PintHelper.PopMemberName();
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("completionTime");
		if (completionTime != 0)
			result.Add("completionTime", completionTime);
		PintHelper.PopMemberName();
		return result;
	}
	public bool StarsInitialized() {
		return stars != null;
	}

	public bool IsUnlocked() {
		// Relies on LevelStatus declaration order: any value declared after Locked counts as
		// unlocked.
		if (state > LevelStatus.Locked)
			return true;
		return false;
	}

	public bool IsLocked() {
		return state == LevelStatus.Locked || state == LevelStatus.Unknown;
	}

	public void UnlockLevel() {
		// Never moves a Completed level back to Unlocked.
		if (state != LevelStatus.Completed)
			state = LevelStatus.Unlocked;
    }

	public bool IsCompleted() {
		// Based on MaxScores, not state, so a level with a positive score counts as completed
		// whatever its state.
		return (MaxScores > 0);
	}
}
