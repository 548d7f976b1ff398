/*
 * Describes what a level needs before it opens: rubies, a wait in hours after the previous level,
 * keys, a star total and completion of the previous level. Each requirement counts as present when
 * its value is positive, or when its flag is set, and each Fits helper checks it against live
 * state from ProgressLogic, Wealth and Utils.GetUnixTime. The artifact, friends and VIP checks
 * always return constant answers.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

[Serializable]
public class LevelRequirements {
	public int ruby;
	public int hours;
	public int keys;
	public int stars;
	public bool prevLevelCompleted;
	public LevelRequirements() {
	}

	public static new LevelRequirements Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static new LevelRequirements DeserializeJson(JsonObject source) {
		if (source == null)
			return null;

		LevelRequirements result = new LevelRequirements() {
			ruby = (int)source.GetLong("ruby"),
			hours = (int)source.GetLong("hours"),
			keys = (int)source.GetLong("keys"),
			stars = (int)source.GetLong("stars"),
			prevLevelCompleted = source.GetBoolean("prevLevelCompleted"),
		};
		return result;
	}

	public string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		if (ruby != 0)
			result.Add("ruby", (long)ruby);
		if (hours != 0)
			result.Add("hours", (long)hours);
		if (keys != 0)
			result.Add("keys", (long)keys);
		if (stars != 0)
			result.Add("stars", (long)stars);
		if (prevLevelCompleted)
			result.Add("prevLevelCompleted", prevLevelCompleted);
		return result;
	}

	public bool IsKeys() {
		return keys > 0;
	}

	public bool IsPrevLevelCompletion() {
		return prevLevelCompleted;
	}

	public bool IsArtifact() {
		return false;
	}

	public ArtifactKind GetArtifact() {
		return ArtifactKind.None;
	}

	public bool IsFriends() {
		return false;
	}
	
	public int GetFriends() {
		return 0;
	}

	public int GetKeys() {
		return keys;
	}

    public bool IsRuby() {
		return ruby > 0;
    }

	public int GetRuby() {
		return ruby;
	}

	public bool IsStars() {
		return stars > 0;
	}

	public int GetStars() {
		return stars;
	}

	public bool IsTime() {
		return hours > 0;
    }

	public long GetTime(Campaign campaign, int index) {
		CampaignLevelIndex pi = CampaignLevelIndex.GetPrevLevelIndex(campaign, index);
		LevelProgress lp = ProgressLogic.GetLevelProgress(pi.campaign, pi.levelIndex);
		// Returns 0 when the previous level has no progress record or no completion time, which
		// FitsTime treats as not yet met.
		if (lp == null)
			return 0;
		if (lp.completionTime == 0)
			return 0;
		// Hours are multiplied as an int, so values above 596523 wrap before being added to the
		// long; with hours 2 and completionTime 1000 the result is 1000 + 7200 = 8200.
		int seconds = hours * 60 * 60;
		return lp.completionTime + seconds;
	}

	public bool IsVip() {
		return false;
	}

	public bool Fits(Campaign campaign, int index) {
		// Returns false only when the set is non-empty and every present requirement fails, so the
		// result is true when the set is empty or when any one present requirement fits; for
		// example, keys 3 met and stars 50 unmet gives true.
		if (!IsEmpty()
			&& (!IsTime() || !FitsTime(campaign, index))
			&& (!IsRuby() || !FitsRuby())
			&& (!IsKeys() || !FitsKeys(campaign, index))
			&& (!IsStars() || !FitsStars())
			&& (!IsPrevLevelCompletion() || !FitsLevelCompletion(campaign, index)))
			return false;
		return true;
	}

	bool FitsLevelCompletion(Campaign campaign, int index) {
		// Uses GetPrevLevelConfig, whereas GetTime finds the previous level with
		// GetPrevLevelIndex.
		CampaignLevelIndex pi = CampaignLevelIndex.GetPrevLevelConfig(campaign, index);
	    return ProgressLogic.IsLevelCompleted(pi);
	}

	public bool Fits(LevelConfigAbstract level) {
		return Fits(level.levelParameters.campaign, level.levelParameters.index);
	}

	public bool Fits(Campaign campaign) {
		// Checks against level 1 of the campaign.
		return Fits(campaign, 1);
	}

	public bool FitsStars() {
		return ProgressLogic.GetTotalStars() >= stars;
	}

	public bool FitsKeys(Campaign currentCampaign, int index) {
		return ProgressLogic.GetKeys(currentCampaign, index) >= GetKeys();
	}

	public bool FitsRuby() {
		return Wealth.Get(WealthType.RUBIES) >= GetRuby();
	}

	public bool FitsTime(Campaign campaign, int index) {
		long time = GetTime(campaign, index);
		// The current time must be strictly past the unlock moment; an exactly equal time still
		// fails.
		return time != 0 && Utils.GetUnixTime() > time;
	}
	public override string ToString() {
		return string.Format("Ruby: {0}, Hours: {1}, Keys: {2}, Stars: {3}", ruby, hours, keys, stars);
	}

	public bool IsEmpty() {
		return !IsRuby()
			&& !IsTime()
			&& !IsStars()
			&& !IsKeys()
			&& !IsPrevLevelCompletion();
    }

	public bool FitsArtifact(Campaign campaign) {
		return false;
	}

	public bool FitsVip(Campaign campaign, int index) {
		return false;
	}

	public bool FitsFriends() {
		return false;
	}

	public bool IsEqual(LevelRequirements other) {
		// other must be non-null, since its fields are read directly.
		return this.ruby == other.ruby
			&& this.keys == other.keys
			&& this.stars == other.stars
			&& this.hours == other.hours
			&& this.prevLevelCompleted == other.prevLevelCompleted;
    }
}
