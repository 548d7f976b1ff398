using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's save: progress per campaign, boosters, artifacts, challenges, bonus and reward
/// states, invitations and the mailbox. Every collection starts empty, so a new save can be used
/// at once.
/// </summary>
public abstract class ProgressAbstract
{
	public int SaveVersion;
	public Dictionary<SpellKind, pint> Boosters = new Dictionary<SpellKind, pint>();
	public Dictionary<Campaign, CampaignProgress> ProgressByCampaign = new Dictionary<Campaign, CampaignProgress>();
	public List<Artifact> Artifacts = new List<Artifact>();
	public List<Challenge> Challenges = new List<Challenge>();
	public Dictionary<BonusKind, RewardsStatus> RewardStatus = new Dictionary<BonusKind, RewardsStatus>();
	public Dictionary<string, FriendInvitation> InvitedFriends = new Dictionary<string, FriendInvitation>();
	public int bonusGold;
	public int bonusStars;
	public Mailbox mailbox = new Mailbox();
	public Dictionary<string, HiddenBonus> hiddenBonuses = new Dictionary<string, HiddenBonus>();

	public abstract string Serialize();

	/// <summary>
	/// Drops the null entries a JSON null leaves in the lists.
	/// </summary>
	public virtual void OnDeserialized()
	{
		Artifacts.RemoveAll(a => a == null);
		Challenges.RemoveAll(c => c == null);
		if (mailbox == null)
		{
			mailbox = new Mailbox();
		}
	}

	/// <summary>
	/// Repairs a loaded save: no null campaign or level entries remain.
	/// </summary>
	public void Check()
	{
		OnDeserialized();
		foreach (var campaign in new List<Campaign>(ProgressByCampaign.Keys))
		{
			var campaignProgress = ProgressByCampaign[campaign];
			if (campaignProgress == null)
			{
				ProgressByCampaign[campaign] = new CampaignProgress();
				continue;
			}
			if (campaignProgress.levelProgress == null)
			{
				campaignProgress.levelProgress = new Dictionary<int, LevelProgress>();
			}
			foreach (var level in new List<int>(campaignProgress.levelProgress.Keys))
			{
				if (campaignProgress.levelProgress[level] == null)
				{
					campaignProgress.levelProgress.Remove(level);
				}
			}
		}
	}

	public CampaignProgress GetCampaignProgress(Campaign campaign)
	{
		CampaignProgress result;
		if (!ProgressByCampaign.TryGetValue(campaign, out result) || result == null)
		{
			result = new CampaignProgress();
			ProgressByCampaign[campaign] = result;
		}
		return result;
	}

	int CompletedLevels()
	{
		var result = 0;
		foreach (var campaign in ProgressByCampaign.Values)
		{
			if (campaign == null) continue;
			foreach (var level in campaign.levelProgress.Values)
			{
				if (level != null && level.IsCompleted()) result++;
			}
		}
		return result;
	}

	long TotalScore()
	{
		long result = 0;
		foreach (var campaign in ProgressByCampaign.Values)
		{
			if (campaign == null) continue;
			foreach (var level in campaign.levelProgress.Values)
			{
				if (level != null) result += level.MaxScores;
			}
		}
		return result;
	}

	int UnlockedLevels()
	{
		var result = 0;
		foreach (var campaign in ProgressByCampaign.Values)
		{
			if (campaign != null) result += campaign.maxUnlockedLevelIndex;
		}
		return result;
	}

	/// <summary>
	/// Strictly further than best: more completed levels, then a higher total of best scores, then
	/// more unlocked levels. Anything beats no save.
	/// </summary>
	public bool IsBetterThan(ProgressAbstract best)
	{
		if (best == null)
		{
			return true;
		}
		if (CompletedLevels() != best.CompletedLevels())
		{
			return CompletedLevels() > best.CompletedLevels();
		}
		if (TotalScore() != best.TotalScore())
		{
			return TotalScore() > best.TotalScore();
		}
		return UnlockedLevels() > best.UnlockedLevels();
	}

	public string GetDescription()
	{
		return string.Format("Save v{0}: {1} levels completed, {2} unlocked, {3} points, {4} bonus stars, {5} gold",
			SaveVersion, CompletedLevels(), UnlockedLevels(), TotalScore(), bonusStars, bonusGold);
	}

	/// <summary>
	/// The short name a stored save slot carries.
	/// </summary>
	public string GetPackedNiceDescription()
	{
		return string.Format("{0} levels, {1} points", CompletedLevels(), TotalScore());
	}

	/// <summary>
	/// Saves made before stars were stored have completed levels without stars. Those levels get
	/// the stars the server knows (game/getStars), and the save is written again.
	/// </summary>
	public void MigrateStars()
	{
		var missing = false;
		foreach (var campaign in ProgressByCampaign.Values)
		{
			if (campaign == null) continue;
			foreach (var level in campaign.levelProgress.Values)
			{
				if (level != null && level.IsCompleted() && !level.StarsInitialized()) missing = true;
			}
		}
		if (!missing)
		{
			return;
		}
		Server.SendPostRequest(GetStarsRequest.GetGetStarsRequest(), request =>
		{
			try
			{
				var response = WWWRequestEncoder.DecodeResponse(request, GetStarsResponse.Deserialize);
				if (response == null || response.stars == null)
				{
					return;
				}
				var changed = false;
				foreach (var campaignStars in response.stars)
				{
					CampaignProgress campaign;
					if (!ProgressByCampaign.TryGetValue(campaignStars.Key, out campaign) || campaign == null) continue;
					foreach (var levelStars in campaignStars.Value)
					{
						LevelProgress level;
						if (campaign.levelProgress.TryGetValue(levelStars.Key, out level) && level != null && !level.StarsInitialized())
						{
							level.stars = levelStars.Value;
							changed = true;
						}
					}
				}
				if (changed && The.progress == this)
				{
					Saves.SaveProgress();
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Stars migration failed: " + e);
			}
		});
	}

	public BonusStatus GetBonusStatus(string bonusId)
	{
		HiddenBonus bonus;
		if (bonusId != null && hiddenBonuses.TryGetValue(bonusId, out bonus) && bonus != null)
		{
			return bonus.status;
		}
		return BonusStatus.None;
	}

	/// <summary>
	/// False when the bonus was already received; otherwise records it as received now.
	/// </summary>
	public bool SetBonusReceived(string bonusId)
	{
		if (GetBonusStatus(bonusId) == BonusStatus.Received)
		{
			return false;
		}
		hiddenBonuses[bonusId] = new HiddenBonus { bonusId = bonusId, status = BonusStatus.Received, receivedAt = DateTime.Now };
		return true;
	}

	public RewardsStatus GetRewardStatus(BonusKind eventType)
	{
		RewardsStatus result;
		if (RewardStatus.TryGetValue(eventType, out result) && result != null)
		{
			return result;
		}
		return RewardsStatus.GetEmpty();
	}

	/// <summary>
	/// A friend can be invited again one day after the last invitation.
	/// </summary>
	public bool CanInvite(string uid)
	{
		FriendInvitation invitation;
		if (uid == null || !InvitedFriends.TryGetValue(uid, out invitation) || invitation == null)
		{
			return true;
		}
		return DateTime.Now.Ticks - invitation.invitedOn >= TimeSpan.TicksPerDay;
	}

	public void AddGold(int amount)
	{
		bonusGold += amount;
	}
}
