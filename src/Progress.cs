/*
 * Converts a player's saved progress to and from JSON using the Boomlagoon JSON types.
 * DeserializeJson reads each member in turn, turns object keys back into enums where needed, and
 * ends by calling OnDeserialized. SerializeJson writes the same members under the same names. Both
 * methods wrap every member, and every dictionary key inside it, in a PintHelper PushMemberName
 * and PopMemberName pair, so pushes and pops must stay balanced and follow the same nesting as the
 * data. CreateDefaultSave builds a fresh object and hands it to ProgressLogic.SetupDefaultSave.
 */
using System;
using System.Collections.Generic;

using Boomlagoon.JSON;

public class Progress : ProgressAbstract
{
	public Progress ()
	{
	}

	/// <summary>
	/// Parses the text first; if the parse result is null, DeserializeJson returns null as well.
	/// </summary>
	public static Progress Deserialize (string s)
	{
		return DeserializeJson (JsonObject.Parse (s));
	}
	
	public static Progress DeserializeJson (JsonObject source)
	{
		// A null source yields null rather than an empty Progress.
		if (source == null)
			return null;

		var progress = new Progress ();
			PintHelper.PushMemberName ("SaveVersion");
		// Read as a long and cast to int. SerializeJson omits this value when it is zero.
		progress.SaveVersion = (int)source.GetLong ("SaveVersion");
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("Boosters");
		var Boosters = source.GetObject ("Boosters");
		// The dictionary is only created here when the Boosters object is present in the JSON.
		if (Boosters != null)
		{
			progress.Boosters = new Dictionary<SpellKind, pint> ();
			foreach (var each in Boosters)
			{
				var key = SpellKind.None;
				
				try
				{
					// Keys are decoded before enum parsing. An empty or unparsable key logs an
					// error and falls back to SpellKind.None. Two such keys both map to None, and
					// only the first one is kept.
					string keyValue = Utils.DecodeEncodedNonAsciiCharacters (each.Key);
					
					if (keyValue != string.Empty)
					key = (SpellKind)Enum.Parse (typeof(SpellKind), keyValue);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError ("Enum parse error " + ex);
				}
					PintHelper.PushMemberName (key.ToString ());
				// The stored value is whatever EncryptForSave produced in SerializeJson, so this
				// parse and that encryption must stay paired.
				var value = pint.Parse (each.Value);
					PintHelper.PopMemberName ();
				if (!progress.Boosters.ContainsKey (key))
					progress.Boosters.Add (key, value);
			}
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("ProgressByCampaign");
		var ProgressByCampaign = source.GetObject ("ProgressByCampaign");
		if (ProgressByCampaign != null)
		{
			progress.ProgressByCampaign = new Dictionary<Campaign, CampaignProgress> ();
			foreach (var each in ProgressByCampaign)
			{
				// Campaign keys follow the same rule as booster keys: unreadable ones become
				// Campaign.None, and later duplicates are dropped.
				var key = Campaign.None;
				
				try
				{
					string keyValue = Utils.DecodeEncodedNonAsciiCharacters (each.Key);
					
					if (keyValue != string.Empty)
					key = (Campaign)Enum.Parse (typeof(Campaign), keyValue);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError ("Enum parse error " + ex);
				}
					PintHelper.PushMemberName (key.ToString ());
				var value = CampaignProgress.DeserializeJson (each.Value.Obj);
					PintHelper.PopMemberName ();
				if (!progress.ProgressByCampaign.ContainsKey (key))
					progress.ProgressByCampaign.Add (key, value);
			}
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("Artifacts");
		var Artifacts = source.GetArray ("Artifacts");
		if (Artifacts != null)
		{
			progress.Artifacts = new List<Artifact> ();
			// Elements are added in array order, so list positions match the saved array,
			// including entries that SerializeJson wrote as JSON null.
			foreach (var each in Artifacts)
			{
				var element = Artifact.DeserializeJson (each.Obj);
				
				progress.Artifacts.Add (element);
			}
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("Challenges");
		var Challenges = source.GetArray ("Challenges");
		if (Challenges != null)
		{
			progress.Challenges = new List<Challenge> ();
			foreach (var each in Challenges)
			{
				var element = Challenge.DeserializeJson (each.Obj);
				
				progress.Challenges.Add (element);
			}
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("RewardStatus");
		var RewardStatus = source.GetObject ("RewardStatus");
		if (RewardStatus != null)
		{
			progress.RewardStatus = new Dictionary<BonusKind, RewardsStatus> ();
			foreach (var each in RewardStatus)
			{
				// BonusKind has no None value, so an empty or unknown reward key is skipped rather
				// than stored under a real kind.
				var key = BonusKind.VipBonusRubies;
				
				try
				{
					string keyValue = Utils.DecodeEncodedNonAsciiCharacters (each.Key);
					
					if (keyValue == string.Empty)
						continue;
					key = (BonusKind)Enum.Parse (typeof(BonusKind), keyValue);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError ("Enum parse error " + ex);
					// Skipping here keeps the member-name stack balanced, because the push for
					// this key below has not run yet.
					continue;
				}
					PintHelper.PushMemberName (key.ToString ());
				var value = RewardsStatus.DeserializeJson (each.Value.Obj);
					PintHelper.PopMemberName ();
				progress.RewardStatus.Add (key, value);
			}
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("InvitedFriends");
		var InvitedFriends = source.GetObject ("InvitedFriends");
		if (InvitedFriends != null)
		{
			progress.InvitedFriends = new Dictionary<string, FriendInvitation> ();
			foreach (var each in InvitedFriends)
			{
				// Friend keys are plain strings and are used as read, without the non-ASCII
				// decoding applied to enum keys.
				var key = each.Key;
					PintHelper.PushMemberName (key.ToString ());
				var value = FriendInvitation.DeserializeJson (each.Value.Obj);
					PintHelper.PopMemberName ();
				progress.InvitedFriends.Add (key, value);
			}
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("bonusGold");
		progress.bonusGold = (int)source.GetLong ("bonusGold");
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("bonusStars");
		progress.bonusStars = (int)source.GetLong ("bonusStars");
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("mailbox");
		var mailbox = source.GetObject ("mailbox");
		if (mailbox != null)
		{
			// The mailbox is deserialized only when its object is present.
			progress.mailbox = Mailbox.DeserializeJson (mailbox);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("hiddenBonuses");
		var hiddenBonuses = source.GetObject ("hiddenBonuses");
		if (hiddenBonuses != null)
		{
			progress.hiddenBonuses = new Dictionary<string, HiddenBonus> ();
			foreach (var each in hiddenBonuses)
			{
				var key = each.Key;
					PintHelper.PushMemberName (key.ToString ());
				var value = HiddenBonus.DeserializeJson (each.Value.Obj);
					PintHelper.PopMemberName ();
				progress.hiddenBonuses.Add (key, value);
			}
		}
			PintHelper.PopMemberName ();

		// Runs after every member is filled, so OnDeserialized sees the complete state.
		progress.OnDeserialized ();
		return progress;
	}
	
	/// <summary>
	/// Returns the text form of SerializeJson, which Deserialize can read back.
	/// </summary>
	public override string Serialize ()
	{
		return SerializeJson ().ToString ();
	}
	
	public JsonObject SerializeJson ()
	{
		var source = new JsonObject ();
			PintHelper.PushMemberName ("SaveVersion");
		// Zero values are not written. SaveVersion, bonusGold and bonusStars all share this rule,
		// so a zero reads back from a missing key.
		if (SaveVersion != 0)
		{
			source.Add ("SaveVersion", SaveVersion);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("Boosters");
		if (Boosters != null)
		{
			var Boosters = new JsonObject ();
			foreach (var each in this.Boosters)
			{
					PintHelper.PushMemberName (each.Key.ToString ());
				// Keys are written as the enum's ToString name, which Enum.Parse accepts on load.
				// Values go through EncryptForSave.
				Boosters.Add (each.Key.ToString (), (JSONValue)each.Value.EncryptForSave ());
					PintHelper.PopMemberName ();
			}
			source.Add ("Boosters", Boosters);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("ProgressByCampaign");
		if (ProgressByCampaign != null)
		{
			var ProgressByCampaign = new JsonObject ();
			foreach (var each in this.ProgressByCampaign)
			{
					PintHelper.PushMemberName (each.Key.ToString ());
				// A null campaign value drops its key entirely, so after a reload the key is
				// absent rather than mapped to null.
				if (each.Value != null)
				{
					ProgressByCampaign.Add (each.Key.ToString (), each.Value.SerializeJson ());
				}
					PintHelper.PopMemberName ();
			}
			source.Add ("ProgressByCampaign", ProgressByCampaign);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("Artifacts");
		if (Artifacts != null)
		{
			var Artifacts = new JSONArray ();
			foreach (var each in this.Artifacts)
			{
				if (each != null)
				{
					Artifacts.Add (each.SerializeJson ());
				}
				else
					Artifacts.Add (new JSONValue ((JsonObject)null));
			}
			source.Add ("Artifacts", Artifacts);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("Challenges");
		if (Challenges != null)
		{
			var Challenges = new JSONArray ();
			foreach (var each in this.Challenges)
			{
				if (each != null)
				{
					Challenges.Add (each.SerializeJson ());
				}
				else
					Challenges.Add (new JSONValue ((JsonObject)null));
			}
			source.Add ("Challenges", Challenges);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("RewardStatus");
		if (RewardStatus != null)
		{
			var RewardStatus = new JsonObject ();
			foreach (var each in this.RewardStatus)
			{
					PintHelper.PushMemberName (each.Key.ToString ());
				if (each.Value != null)
				{
					RewardStatus.Add (each.Key.ToString (), each.Value.SerializeJson ());
				}
					PintHelper.PopMemberName ();
			}
			source.Add ("RewardStatus", RewardStatus);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("InvitedFriends");
		if (InvitedFriends != null)
		{
			var InvitedFriends = new JsonObject ();
			foreach (var each in this.InvitedFriends)
			{
					PintHelper.PushMemberName (each.Key.ToString ());
				if (each.Value != null)
				{
					// Friend keys are written as the raw strings, matching how DeserializeJson
					// reads them back.
					InvitedFriends.Add (each.Key.ToString (), each.Value.SerializeJson ());
				}
					PintHelper.PopMemberName ();
			}
			source.Add ("InvitedFriends", InvitedFriends);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("bonusGold");
		if (bonusGold != 0)
		{
			source.Add ("bonusGold", bonusGold);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("bonusStars");
		if (bonusStars != 0)
		{
			source.Add ("bonusStars", bonusStars);
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("mailbox");
		if (mailbox != null)
		{
			source.Add ("mailbox", mailbox.SerializeJson ());
		}
			PintHelper.PopMemberName ();
			PintHelper.PushMemberName ("hiddenBonuses");
		if (hiddenBonuses != null)
		{
			var hiddenBonuses = new JsonObject ();
			foreach (var each in this.hiddenBonuses)
			{
					PintHelper.PushMemberName (each.Key.ToString ());
				if (each.Value != null)
				{
					hiddenBonuses.Add (each.Key.ToString (), each.Value.SerializeJson ());
				}
					PintHelper.PopMemberName ();
			}
			source.Add ("hiddenBonuses", hiddenBonuses);
		}
			PintHelper.PopMemberName ();
		return source;
	}
	
	/// <summary>
	/// Builds an empty Progress and lets ProgressLogic.SetupDefaultSave fill in the starting values
	/// before returning it.
	/// </summary>
	public static Progress CreateDefaultSave ()
	{
		var save = new Progress ();

		ProgressLogic.SetupDefaultSave (save);

		return save;
	}
}
