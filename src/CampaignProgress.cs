/*
 * Holds a player's campaign progress as a map from level index to LevelProgress, plus the highest
 * unlocked index, and converts it to and from JSON. DeserializeJson and SerializeJson walk the
 * same members in the same order, wrapping each in paired PintHelper.PushMemberName/PopMemberName
 * calls, and hand each level entry to LevelProgress for its own fields. The key and unlock helpers
 * create a LevelProgress the first time a level is touched, so callers never need to pre-seed the
 * map.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class CampaignProgress {
	public Dictionary<int, LevelProgress> levelProgress = new Dictionary<int, LevelProgress>();
	public pint maxUnlockedLevelIndex = 0;

	public CampaignProgress() {
	}

	public static CampaignProgress Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static CampaignProgress DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		CampaignProgress result = new CampaignProgress();
		PintHelper.PushMemberName("levelProgress");
		JsonObject levelProgressObject = source.GetObject("levelProgress");
		if (levelProgressObject != null) {
			result.levelProgress = new Dictionary<int, LevelProgress>();
			foreach (KeyValuePair<string, JSONValue> keyValuePair in levelProgressObject) {
				int levelIndex;
				// A leading '+' is stripped, so "+12" gives 12; if parsing fails levelIndex is 0,
				// and a second bad key would make the Add below throw on the duplicate 0.
				Int32.TryParse(keyValuePair.Key.TrimStart(new char[]{'+'}), out levelIndex);
				PintHelper.PushMemberName(levelIndex.ToString());
				LevelProgress levelProgressIndex = LevelProgress.DeserializeJson(keyValuePair.Value.Obj);
				PintHelper.PopMemberName();
				result.levelProgress.Add(levelIndex, levelProgressIndex);
			}
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("maxUnlockedLevelIndex");
		// Read with pint.Parse, the counterpart of the EncryptForSave call used when writing.
		result.maxUnlockedLevelIndex = pint.Parse(source.GetValue("maxUnlockedLevelIndex"));
		PintHelper.PopMemberName();
		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "CampaignProgress");
		PintHelper.PushMemberName("levelProgress");
		if (levelProgress != null) {
			JsonObject levelProgressObject = new JsonObject();
			foreach (KeyValuePair<int, LevelProgress> keyValuePair in levelProgress) {
				PintHelper.PushMemberName(keyValuePair.Key.ToString());
				// Null entries are skipped, so they are gone after a round trip.
				if (keyValuePair.Value != null)
					levelProgressObject.Add(keyValuePair.Key.ToString(), keyValuePair.Value.SerializeJson());
				PintHelper.PopMemberName();
			}
			result.Add("levelProgress", levelProgressObject);
		}
		PintHelper.PopMemberName();
		PintHelper.PushMemberName("maxUnlockedLevelIndex");
		result.Add("maxUnlockedLevelIndex", maxUnlockedLevelIndex.EncryptForSave());
		PintHelper.PopMemberName();
		return result;
	}

	public void AddKey(int level) {
		AddKeys(level, 1);
    }

	public void AddKeys(int level, int amount) {
		LevelProgress lp = null;
		// A missing level gets a fresh LevelProgress before the add, so adding 2 keys to an unseen
		// level leaves Keys at 2.
		if (!levelProgress.ContainsKey(level)) {
			lp = new LevelProgress();
			levelProgress.Add(level, lp);
		}
		else
			lp = levelProgress[level];
		lp.Keys += amount;
    }

	public int GetKeys(int level) {
		if (!levelProgress.ContainsKey(level))
			return 0;
		return levelProgress[level].Keys;
    }

	public bool IsLevelUnlocked(int level) {
		LevelProgress lp = null;
		if (!levelProgress.TryGetValue(level, out lp))
			return false;
		return lp.IsUnlocked();
	}

	public void UnlockLevel(int level) {
		LevelProgress lp = null;
		if (!levelProgress.TryGetValue(level, out lp))
		{
			lp = new LevelProgress();
			levelProgress.Add(level, lp);
		}
		lp.UnlockLevel();
	}
}
