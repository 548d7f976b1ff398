/*
 * Works out and changes the player's level and campaign progress, all of it kept in the shared
 * The.progress object. Most lookups go through GetCampaignProgress and GetLevelProgress, which
 * create a missing entry on first access, so a query can also grow the save. Completing a level
 * runs SetLevelCompleted. That call records the score, fires matching challenges, opens the next
 * level or campaign and reports the win. Lock state comes from campaign requirements, per-level
 * manual and automatic requirements, and a sprite and action table that the map buttons read.
 * Artifacts, keys, challenges and hidden bonuses are also stored in The.progress and saved after
 * each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ProgressLogic
{
    internal static HashSet<LevelConfigAbstract> gotStar1 = new HashSet<LevelConfigAbstract>();
	internal static HashSet<LevelConfigAbstract> gotStar2 = new HashSet<LevelConfigAbstract>();
	internal static HashSet<LevelConfigAbstract> gotStar3 = new HashSet<LevelConfigAbstract>();

	/// <summary>
	/// Read by CanSkipMap: when set, the first level of a campaign always sends the player through
	/// the map instead of skipping it.
	/// </summary>
	public static bool startCampaignOnMap;

    /// <summary>
    /// Button look and behaviour for each level type and unlock state. For example, a Requirements
    /// level in LockedAllMet shows LevelMapRequirementsCurrentMet and triggers ShowLevelUnlock,
    /// while any locked Normal level shows LevelMapLocked and does nothing on tap.
    /// </summary>
    public static Dictionary<LevelType, Dictionary<UnlockState, LevelSpriteConfig>> levelIconMapping =
        new Dictionary<LevelType, Dictionary<UnlockState, LevelSpriteConfig>>
        {
            {
                LevelType.Normal, new Dictionary<UnlockState, LevelSpriteConfig>
                {
                    { UnlockState.Completed, new LevelSpriteConfig { sprite = LevelSprite.LevelMapDone, action = LevelButtonAction.StartLevel } },
                    { UnlockState.Unlocked, new LevelSpriteConfig { sprite = LevelSprite.LevelMapCurrent, action = LevelButtonAction.StartLevel } },
                    { UnlockState.Locked, new LevelSpriteConfig { sprite = LevelSprite.LevelMapLocked, action = LevelButtonAction.NoAction } },
                    { UnlockState.LockedAllMet, new LevelSpriteConfig { sprite = LevelSprite.LevelMapLocked, action = LevelButtonAction.NoAction } },
                    { UnlockState.LockedAutomaticMet, new LevelSpriteConfig { sprite = LevelSprite.LevelMapLocked, action = LevelButtonAction.NoAction } },
                    { UnlockState.LockedAutomaticNotMet, new LevelSpriteConfig { sprite = LevelSprite.LevelMapLocked, action = LevelButtonAction.NoAction } },
                }
            },
            {
                LevelType.Requirements, new Dictionary<UnlockState, LevelSpriteConfig>
                {
                    { UnlockState.Completed, new LevelSpriteConfig { sprite = LevelSprite.LevelMapRequirementsDone, action = LevelButtonAction.StartLevel } },
                    { UnlockState.Unlocked, new LevelSpriteConfig { sprite = LevelSprite.LevelMapRequirementsCurrentUnlocked, action = LevelButtonAction.NoAction } },
                    { UnlockState.Locked, new LevelSpriteConfig { sprite = LevelSprite.LevelMapRequirementsLocked, action = LevelButtonAction.NoAction } },
                    { UnlockState.LockedAllMet, new LevelSpriteConfig { sprite = LevelSprite.LevelMapRequirementsCurrentMet, action = LevelButtonAction.ShowLevelUnlock } },
                    { UnlockState.LockedAutomaticMet, new LevelSpriteConfig { sprite = LevelSprite.LevelMapRequirementsCurrentLocked, action = LevelButtonAction.ShowLevelRequirements } },
                    { UnlockState.LockedAutomaticNotMet, new LevelSpriteConfig { sprite = LevelSprite.LevelMapRequirementsLocked, action = LevelButtonAction.ShowLevelRequirements } },
                }
            },
            {
                LevelType.Bonus, new Dictionary<UnlockState, LevelSpriteConfig>
                {
                    { UnlockState.Completed, new LevelSpriteConfig { sprite = LevelSprite.BonusLevelDone, action = LevelButtonAction.StartLevel } },
                    { UnlockState.Unlocked, new LevelSpriteConfig { sprite = LevelSprite.BonusLevelCurrent, action = LevelButtonAction.ShowBonusPopupStart } },
                    { UnlockState.Locked, new LevelSpriteConfig { sprite = LevelSprite.BonusLevelLocked, action = LevelButtonAction.ShowBonusPopupLocked } },
                    { UnlockState.LockedAllMet, new LevelSpriteConfig { sprite = LevelSprite.BonusLevelLocked, action = LevelButtonAction.ShowBonusPopupLocked } },
                    { UnlockState.LockedAutomaticMet, new LevelSpriteConfig { sprite = LevelSprite.BonusLevelLocked, action = LevelButtonAction.ShowBonusPopupLocked } },
                    { UnlockState.LockedAutomaticNotMet, new LevelSpriteConfig { sprite = LevelSprite.BonusLevelLocked, action = LevelButtonAction.ShowBonusPopupLocked } },
                }
            },
        };

    /// <summary>
    /// One row of the icon table: the sprite a map button shows and what tapping it does.
    /// </summary>
    public class LevelSpriteConfig
    {
        public LevelSprite sprite;
        public LevelButtonAction action;
    }

    /// <summary>
    /// Both dictionaries are looked up in turn. A pair missing from either one falls back to a
    /// fresh Hidden sprite with NoAction. A pair that is found returns the shared table instance,
    /// so changing the result changes the table for every later caller.
    /// </summary>
    public static LevelSpriteConfig GetLevelStateConfig(LevelType levelType, UnlockState state)
    {
        Dictionary<UnlockState, LevelSpriteConfig> innerMap;
        LevelSpriteConfig levelState;
        if (levelIconMapping.TryGetValue(levelType, out innerMap) && innerMap.TryGetValue(state, out levelState))
        {
            return levelState;
        }
        else
        {
            return new LevelSpriteConfig {action = LevelButtonAction.NoAction, sprite = LevelSprite.Hidden};
        }
    }

    /// <summary>
    /// Finds the highest campaign, by enum order, that is unlocked and whose config has the
    /// requested level type. Campaigns with no config and Campaign.None are skipped. The result is
    /// Campaign.None when there is no progress or when no campaign qualifies.
    /// </summary>
    public static Campaign GetMaxUnlockedCampaign(LevelType levelTypes = LevelType.Normal)
    {
        if ( The.progress == null )
        {
            Debug.Log( "No progress" );
            return Campaign.None;
        }

        var maxCampaign = Campaign.None;
        // The campaign list is copied before the loop, because IsCampaignUnlocked can lazily add
        // progress entries while it runs.
        var allProgressCampaigns = new List<Campaign>(The.campaigns.GetCampaigns());
        foreach (var campaign in allProgressCampaigns)
        {
            if (campaign == Campaign.None)
            {
                continue;
            }

            var campaignConfig = The.campaigns.GetCampaignConfig(campaign);
            if ( IsCampaignUnlocked(campaign) && maxCampaign < campaign && campaignConfig != null && campaignConfig.type == levelTypes)
            {
                maxCampaign = campaign;
            }
        }

        return maxCampaign;
    }

    /// <summary>
    /// Returns the campaign with the highest enum value among all configured campaigns, whatever
    /// their level type and unlock state.
    /// </summary>
    public static Campaign GetLastCampaign() {
        if (The.progress == null) return Campaign.None;

        var camp = Campaign.None;

        foreach (var iCampaign in The.campaigns.GetCampaigns()) {
            if (camp < iCampaign) {
                camp = iCampaign;
            }
        }

        return camp;
    }   
    
    
    /// <summary>
    /// Works like GetLastCampaign but counts only campaigns whose config exists and matches
    /// levelType. The result is None if none match or there is no progress.
    /// </summary>
    public static Campaign GetLastCampaignByLevelType(LevelType levelType)
    {
        if (The.progress == null) return Campaign.None;

        var camp = Campaign.None;

        foreach (var campaign in The.campaigns.GetCampaigns())
        {
            if (campaign == Campaign.None)
            {
                continue;
            }

            var campaignConfig = The.campaigns.GetCampaignConfig(campaign);
            if (campaignConfig == null || campaignConfig.type != levelType)
            {
                continue;
            }
            
            if (camp < campaign)
            {
                camp = campaign;
            }
        }

        return camp;
    }

    /// <summary>
    /// Looks up a friend's best score for one level by its campaign and in-campaign index. The
    /// result is 0 when either argument is null or the friend has no score for that index.
    /// </summary>
    public static int GetScore(FriendInfo thisFriendInfo, LevelConfigAbstract levelConfig) {
        if (levelConfig == null) return 0;
        if (thisFriendInfo == null) return 0;

        var currentCampaign = levelConfig.levelParameters.campaign;
        var currentLevelIndex = levelConfig.levelParameters.index;

        Dictionary<int, int> lets =  GetScoreList(thisFriendInfo, currentCampaign);

        if ( ! lets.ContainsKey( currentLevelIndex ) ) return 0;

        return lets[currentLevelIndex];
    }

    /// <summary>
    /// Walks the friend response chain and returns that friend's level-index-to-score map for the
    /// campaign. Any missing link returns a new empty dictionary, so callers can look up keys
    /// without null checks.
    /// </summary>
    public static Dictionary<int, int> GetScoreList(FriendInfo thisFriendInfo, Campaign currentCampaign)
    {
        return thisFriendInfo == null ||
               thisFriendInfo.friendInfoResponse == null ||
               thisFriendInfo.friendInfoResponse.campaigns == null ||
               thisFriendInfo.friendInfoResponse.campaigns.levels == null ||
               !thisFriendInfo.friendInfoResponse.campaigns.levels.ContainsKey( currentCampaign ) ||
               thisFriendInfo.friendInfoResponse.campaigns.levels[currentCampaign].levelScores == null
            ? new Dictionary<int, int>()
            : thisFriendInfo.friendInfoResponse.campaigns.levels[currentCampaign].levelScores;
    }

    public static long GetCurrentScore() {
		return The.gameLogicAbstract.score.GetValue();
	}

    public static long GetLeaderboardScore()
    {
        return The.gameLogicAbstract.GetLeaderboardScores();
    }

	/// <summary>
	/// Scans the levels of the highest unlocked Normal campaign. Each unlocked, uncompleted level
	/// overwrites the last one found, so the result is the last such level in list order, or null
	/// if there is none.
	/// </summary>
	public static LevelConfigAbstract GetNextUnlockedLevel() {
		LevelConfigAbstract levelConfig = null;
		var camp = GetMaxUnlockedCampaign();
		foreach(var lvl in The.campaigns.GetLevels(camp)) {
			if (lvl != null && IsLevelUnlocked(lvl) && !IsLevelCompleted(lvl)) {
				levelConfig = lvl;
			}
		}

		return levelConfig;
	}

    /// <summary>
    /// Gives the level the player should be placed on, and can change progress as it does so. In a
    /// completed campaign the last level is unlocked and returned. If nothing has been unlocked yet
    /// (max index 0), level 1 is returned without unlocking it. Otherwise the max unlocked level is
    /// unlocked again and returned.
    /// </summary>
    public static CampaignLevelIndex GetMaxUnlockedLevelAndCampaign()
    {
        var campaign = GetMaxUnlockedCampaign(LevelType.Normal);
        var maxUnlockedLevel = GetCampaignProgress(campaign).maxUnlockedLevelIndex;

        if (IsCampaignCompleted(campaign))
        {
            UnlockLevel(campaign, The.campaigns.GetLevelCount(campaign));
            return CampaignLevelIndex.ConstructValidLevelIndex(campaign, The.campaigns.GetLevelCount(campaign));
        }

        if (maxUnlockedLevel == 0)
        {
            return CampaignLevelIndex.ConstructValidLevelIndex(campaign, 1);
        }

        UnlockLevel(campaign, maxUnlockedLevel);
        return CampaignLevelIndex.ConstructValidLevelIndex(campaign, maxUnlockedLevel);
    }

    /// <summary>
    /// Returns the first level, in GetAllLevels order, that IsLevelCurrent accepts. If none is
    /// accepted it falls back to GetMaxUnlockedLevelAndCampaign, which may unlock a level. The
    /// counter is used only for the log line.
    /// </summary>
    public static CampaignLevelIndex GetCurrentLevelAndCampaign()
    {
        int index = 0;
        foreach (var level in The.campaigns.GetAllLevels())
        {
            if (IsLevelCurrent(level))
            {
                return CampaignLevelIndex.ConstructValidLevelIndex(level.levelParameters.campaign, level.levelParameters.index);
            }

            index++;
        }

        Debug.Log("GetNextLevelAndCampaign:" + index);
        return GetMaxUnlockedLevelAndCampaign();
    }

    /// <summary>
    /// Returns the first level, in campaign then level order, that has fewer than 3 stars, looking
    /// only in unlocked campaigns of the given type. If every such level has 3 stars, the result is
    /// null, so callers must check for it.
    /// </summary>
    public static CampaignLevelIndex GetMinIncompleteUnlockedLevelAndCampaign(LevelType type = LevelType.Normal )
    {
        int index = 0;
        foreach (var campaign in The.campaigns.GetCampaigns())
        {
            if (!IsCampaignUnlocked(campaign) || The.campaigns.GetCampaignConfig(campaign).type != type)
            {
                continue;
            }
                
            foreach (var level in The.campaigns.GetLevels(campaign))
            {
                if (level != null && GetStars(level) < 3)
                {
                    Debug.Log("Min incomplete found:" + index);
                    return CampaignLevelIndex.ConstructValidLevelIndex(level.levelParameters.campaign, level.levelParameters.index);
                }
                index++;
            }
        }

        Debug.Log("Min incomplete not found:" + index);
        return null;
    }

    /// <summary>
    /// The game counts as finished when the last level of the highest-valued campaign, of any type,
    /// is completed.
    /// </summary>
    public static bool IsGameCompleted() {
        return IsCampaignCompleted(GetLastCampaign());
    }

    /// <summary>
    /// Returns the stored best score for a level, or 0 when the level has no entry or the campaign
    /// progress cannot be obtained. Unlike GetLevelProgress, it never creates an entry.
    /// </summary>
    public static int GetLevelScores(Campaign campaign, int levelIndex) {
        var campaignProgress = GetCampaignProgress(campaign);
        if (campaignProgress == null) {
            Debug.LogError("CampaignPogress - null");
            return 0;
        }

        LevelProgress progress;
        if (campaignProgress.levelProgress.TryGetValue(levelIndex, out progress)) {
            return progress.MaxScores;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Stars earned from the stored best score of this level.
    /// </summary>
    public static int GetStars(LevelConfigAbstract level) {
        return GetStars(level, GetLevelScores(level.levelParameters.campaign, level.levelParameters.index));
    }

    /// <summary>
    /// Caps the raw 0–3 threshold result at The.setup.maxStars. For example, with maxStars 2, a
    /// score past the third threshold still gives 2.
    /// </summary>
    public static int GetStars(LevelConfigAbstract level, float levelScores) {
        return Mathf.Min(The.setup.maxStars, GetStarsRaw(level, levelScores));
    }

    /// <summary>
    /// Looks up the level config by campaign and index. The result is 0 stars when no such level
    /// exists.
    /// </summary>
    public static int GetStars(Campaign campaign, int levelIndex) {
        var adjacentLevel = GetLevelConfig(campaign, levelIndex);
        if (adjacentLevel == null) {
            return 0;
        }

        return GetStars(adjacentLevel);
    }

    public static LevelConfigAbstract GetLevelConfig(CampaignLevelIndex index)
    {
        return GetLevelConfig(index.campaign, index.levelIndex);
    }

    public static LevelConfigAbstract GetLevelConfig(Campaign campaign, int levelIndex)
    {
        return The.campaigns.GetLevelByIndex(campaign, levelIndex, true);
    }

    /// <summary>
    /// Stars that a given score would earn on a level, rather than the stored best.
    /// SetLevelCompleted uses it for the score just achieved.
    /// </summary>
    public static int GetStars(Campaign campaign, int levelIndex, int scores) {
        var levelConfig = GetLevelConfig(campaign, levelIndex);
        if (levelConfig == null) {
            return 0;
        }

        return GetStars(levelConfig, scores);
    }

    /// <summary>
    /// Compares the score against the level's three thresholds in order. For example, with
    /// thresholds 100/200/300, a score of 99 gives 0 stars, 250 gives 2 and 300 gives 3.
    /// </summary>
    static int GetStarsRaw(LevelConfigAbstract level, float levelScores) {
        if (levelScores < level.GetNeededScoreFor(1)) {
            return 0;
        } else if (levelScores < level.GetNeededScoreFor(2)) {
            return 1;
        } else if (levelScores < level.GetNeededScoreFor(3)) {
            return 2;
        }

        return 3;
    }

    /// <summary>
    /// Always returns an entry. A missing one is created in the Locked state and stored, so later
    /// checks such as IsLevelCompleted will find this (score-less) entry.
    /// </summary>
    public static LevelProgress GetLevelProgress(Campaign campaign, int index)
    {
        var campaignProgress = GetCampaignProgress(campaign);

        LevelProgress progress;
        if (campaignProgress.levelProgress.TryGetValue(index, out progress)) {
            return progress;
        }

        progress = new LevelProgress { state = LevelStatus.Locked };
        campaignProgress.levelProgress[index] = progress;
        return progress;
    }

    /// <summary>
    /// Creates and stores an empty CampaignProgress the first time a campaign is asked for. It
    /// returns null only when the save or its campaign dictionary is missing, in which case an
    /// error is logged.
    /// </summary>
    public static CampaignProgress GetCampaignProgress(Campaign campaign) {
        if (The.progress == null) {
            Debug.LogError("The.progress = null");
            return null;
        }
        if (The.progress.ProgressByCampaign == null) {
            Debug.LogError("The.progress.ProgressByCampaign = null");
            return null;
        }

        CampaignProgress campaignProgress;
        if ( ! The.progress.ProgressByCampaign.TryGetValue(campaign, out campaignProgress)) {
            campaignProgress = new CampaignProgress();
            The.progress.ProgressByCampaign.Add( campaign, campaignProgress );
        }

        return campaignProgress;
    }

    /// <summary>
    /// Keeps the time of the first completion. A nonzero stored time means it was already set, so
    /// replays do not overwrite it.
    /// </summary>
    static void SetLevelTimestamp(Campaign campaign, int levelIndex) {
        var progress = GetLevelProgress(campaign, levelIndex);

        if (progress.completionTime != 0) {
            return;
        }

        progress.completionTime = Utils.GetUnixTime();
    }

    /// <summary>
    /// Order matters here. The score is recorded first so that star and completion checks see it.
    /// Challenges are triggered before any unlocking. The next step then raises the max unlocked
    /// index to levelIndex + 1 (for example, finishing level 5 makes it at least 6).
    /// </summary>
    public static void SetLevelCompleted(Campaign campaign, int levelIndex, int scores)
    {
        Wealth.ReturnLife();
        SetLevelTimestamp(campaign, levelIndex);
        SetLevelCompletedRaw( campaign, levelIndex, scores );
        TriggerChallenge(campaign, levelIndex);
        
        var campaignProgress = GetCampaignProgress(campaign);
        campaignProgress.maxUnlockedLevelIndex = Mathf.Max(campaignProgress.maxUnlockedLevelIndex, levelIndex + 1);

        // Finishing the last level of a campaign can open level 1 of the next campaign, but only
        // when that level has no manual requirements and its automatic requirements fit.
        if ( The.campaigns.GetLevelCount(campaign) == levelIndex)
        {
            Campaign nextCampaign = The.campaignSetup.GetNextCampaign(campaign);

            if (nextCampaign != Campaign.None)
            {
                if (GetRequirements(nextCampaign, 1).IsEmpty() &&
                    GetAutoUnlockRequirements(nextCampaign, 1).Fits(nextCampaign, 1))
                {
                    GetCampaignProgress(nextCampaign).UnlockLevel(1);
                }
            }
            else
            {
                if (GetRequirements(campaign, levelIndex+1).IsEmpty() &&
                    GetAutoUnlockRequirements(nextCampaign, 1).Fits(nextCampaign, 1))
                {
                    campaignProgress.UnlockLevel(levelIndex+1);
                }
            }
        }
        else
        {
            // For a level that is not the last one, the next level is opened right away unless it
            // has manual requirements. Such requirements leave it for the unlock popup.
            if (GetRequirements(campaign, levelIndex+1).IsEmpty())
            {
                campaignProgress.UnlockLevel(levelIndex+1);
            }
        }

        // Stars are worked out from this run's score, not from the stored best. The win is
        // reported to the server and progress is saved only while a game logic instance exists.
        var stars = GetStars(campaign, levelIndex, scores);
        {
            var lvlConfig = GetLevelConfig(campaign, levelIndex);
			if (The.gameLogic != null) {
				var inMoves = lvlConfig.IsMoveLimit ? The.gameLogic.completedInMoves : -1;
				var inTime = lvlConfig.IsTimeLimit ? The.gameLogic.completedInTime : -1;
				Server.ReportLevelWin(lvlConfig.levelParameters.campaign, lvlConfig.levelParameters.index,
					lvlConfig.version, lvlConfig.patchVersion, scores, stars, inMoves, inTime, The.gameLogic.usedBoosters);
				Saves.SaveProgressToServer();
			}
        }
    }

    /// <summary>
    /// Manual unlock requirements of a level. A level that does not exist gets a new
    /// LevelRequirements object and a logged warning instead of null.
    /// </summary>
    public static LevelRequirements GetRequirements(Campaign campaign, int index)
    {
        var lvlConfig = GetLevelConfig(campaign, index);
        if ( lvlConfig == null )
        {
            Debug.LogWarning("Requested requirements for non-existing level (" + campaign + "-" + index + ") - returning empty");
            return new LevelRequirements();
        }

		return lvlConfig.GetRequirements();
	}

    /// <summary>
    /// Automatic unlock requirements of a level, with the same fallback for a missing level as
    /// GetRequirements.
    /// </summary>
    public static LevelRequirements GetAutoUnlockRequirements(Campaign campaign, int index)
    {
        var lvlConfig = GetLevelConfig(campaign, index);
        if ( lvlConfig == null )
        {
            Debug.LogWarning("Requested requirements for non-existing level (" + campaign + "-" + index + ") - returning empty");
            return new LevelRequirements();
        }

		return lvlConfig.GetAutoUnlockRequirements();
	}

	/// <summary>
	/// Stores the completion without the side effects of SetLevelCompleted (no life, timestamp,
	/// challenges, unlocking or server report). An existing entry keeps the higher of its old and
	/// new score. A new entry is built from this score and its stars.
	/// </summary>
	public static void SetLevelCompletedRaw(Campaign campaign, int levelIndex, int scores) {
        var campaignProgress = GetCampaignProgress(campaign);
        campaignProgress.maxUnlockedLevelIndex = Mathf.Max(campaignProgress.maxUnlockedLevelIndex, levelIndex + 1);
        Debug.Log("Level completed:" + campaign + " #" + levelIndex + ":" + scores );
        
		LevelProgress progress;
        var stars = GetStars(campaign, levelIndex, scores);
        if (!campaignProgress.levelProgress.TryGetValue(levelIndex, out progress)) {
            progress = new LevelProgress(scores, stars) { state = LevelStatus.Completed };
            campaignProgress.levelProgress[levelIndex] = progress;
        } else {
            progress.MaxScores = Mathf.Max(progress.MaxScores, scores);
            progress.state = LevelStatus.Completed;
            
        }
    }

    /// <summary>
    /// Counts level entries in every campaign of the given save whose best score is positive. The
    /// count follows stored entries, not configured levels.
    /// </summary>
    public static int GetTotalCompletedLevelsCount(ProgressAbstract progress) {
        var count = 0;
        if (progress == null) {
            Debug.LogError("Progress is null while: GetTotalCompletedLevelsCount");
            return 0;
        }
        
        foreach (var campaignProgress in progress.ProgressByCampaign ) {
            foreach (var levels in campaignProgress.Value.levelProgress) {
                if (IsCompleted(levels.Value)) {
                    count++;
                }
            }
        }

        return count;
    }

    public static bool IsLevelCompleted(LevelConfigAbstract level) {
        if (level == null) {
            Debug.LogError("Trying to get completed state for null level!");
            return false;
        }

        var campaign = level.levelParameters.campaign;
        var index = level.levelParameters.index;

        return IsLevelCompleted(campaign, index);
    }

    public static bool IsLevelCompleted(CampaignLevelIndex campaignLevelIndex)
    {
        return IsLevelCompleted(campaignLevelIndex.campaign, campaignLevelIndex.levelIndex);
    }
    
    /// <summary>
    /// Completed means an entry exists and has a positive best score. A level with no entry is
    /// never completed.
    /// </summary>
    public static bool IsLevelCompleted(Campaign campaign, int index) {
        LevelProgress levelProgress; 

        if (GetCampaignProgress(campaign).levelProgress.TryGetValue(index, out levelProgress)) {
            return IsCompleted(levelProgress);
        }

        return false;
    }

    /// <summary>
    /// Started means the level has a positive score or at least one failure recorded.
    /// </summary>
    public static bool IsLevelStarted(LevelConfigAbstract level) {
        if (level == null) {
            Debug.LogError("Trying to get started state for null level!");
            return false;
        }

        var campaign = level.levelParameters.campaign;
        var index = level.levelParameters.index;
        LevelProgress levelProgress;
        if (GetCampaignProgress(campaign).levelProgress.TryGetValue(index, out levelProgress)) {
            return IsStarted(levelProgress);
        }

        return false;
    }

    /// <summary>
    /// A level in a completed campaign is never current. Otherwise the level whose index equals the
    /// campaign's max unlocked index is current. In an unlocked campaign where nothing has been
    /// unlocked yet (max index 0), level 1 is current.
    /// </summary>
    public static bool IsLevelCurrent(LevelConfigAbstract level) {
        if (level == null) {
            Debug.LogError("Trying to get current state for null level!");
            return false;
        }

        if (IsCampaignCompleted(level.levelParameters.campaign)) {
            return false;
        }

        if (GetCampaignProgress(level.levelParameters.campaign).maxUnlockedLevelIndex == level.levelParameters.index) {
            return true;
        }

        // The remaining case is a locked campaign. Only its first level can be current, and only
        // when prerequisite campaigns are done but the campaign's own requirements do not fit yet.
        if (!IsCampaignUnlocked(level.levelParameters.campaign)) {
            //игрок не разблокировал кампанию но выполнил требования к кампании и последний уровень
            //в этом случае+ первый уровень кампании открыт, но он не текущий тк текущий - последний пройденный
            //так как кампания не разблокирована, письмо не пройдено, и текущий уровень должен быть первым уровнем
            //кампании, перекрывая последний пройденный
            if (level.levelParameters.index == 1 && IsCampaignRequirementsNotMet(level.levelParameters.campaign))
            {
                return true;
            }

            return false;
        }


        return GetCampaignProgress(level.levelParameters.campaign).maxUnlockedLevelIndex == 0 && level.levelParameters.index == 1;
    }

    public static bool IsLevelUnlocked(LevelConfigAbstract level) {
        return IsLevelUnlocked(level.levelParameters.campaign, level.levelParameters.index);
    }

    /// <summary>
    /// Delegates to the campaign's own check, and returns false when campaign progress cannot be
    /// obtained.
    /// </summary>
    public static bool IsLevelUnlocked(Campaign campaign, int index) {
        var campaignProgress = GetCampaignProgress(campaign);

        if (campaignProgress != null) {
            return campaignProgress.IsLevelUnlocked(index);
        }

        return false;
    }

    /// <summary>
    /// Picks the state that selects a button in levelIconMapping. Checks run in this order: null
    /// input, missing data, screensaver mode (always Unlocked), completed, already unlocked, and
    /// then the requirement combinations.
    /// </summary>
    public static UnlockState GetLevelUnlockState(LevelConfigAbstract level)
    {
        if (level == null) {
            Debug.LogError("Trying to get unlocked state for null level!");
            return UnlockState.Locked;
        }

        CampaignProgress campaignProgress = GetCampaignProgress(level.levelParameters.campaign);
        LevelRequirements requirements = GetRequirements(level.levelParameters.campaign, level.levelParameters.index);
        if (requirements == null || campaignProgress == null)
        {
            return UnlockState.Locked;
        }

        if(The.gameKind == GameKind.Screensaver)
        {
            return UnlockState.Unlocked;
        }

        if (IsLevelCompleted(level))
        {
            return UnlockState.Completed;
        }

        // All three flags are worked out before any branch. Both requirement Fits calls run even
        // when the level turns out to be unlocked already.
        var isUnlocked = campaignProgress.IsLevelUnlocked(level.levelParameters.index);
        var areRequirementsMet = requirements.Fits(level);
        var areAutomaticRequirementsMet = level.levelParameters.requirementsAutomatic == null || level.levelParameters.requirementsAutomatic.Fits(level);

        if (isUnlocked)
        {
            return UnlockState.Unlocked;
        }

        // With no manual and no automatic requirements, a level that is not unlocked can only be
        // opened by progress elsewhere, so it stays plainly Locked.
        if (requirements.IsEmpty())
        {
            if (level.levelParameters.requirementsAutomatic == null || level.levelParameters.requirementsAutomatic.IsEmpty())
            {
                return UnlockState.Locked;
            }
        }

        // Reaching this branch means the level has non-empty automatic requirements and no manual
        // ones. When those automatic requirements fit, the level is unlocked here as a side effect
        // of asking for its state.
        if(requirements.IsEmpty() && areAutomaticRequirementsMet)
        {
            UnlockLevel(level.levelParameters.campaign, level.levelParameters.index);

            return UnlockState.Unlocked;
        }

        // Manual requirements met: LockedAllMet if the automatic ones also fit, otherwise
        // LockedAutomaticNotMet. Manual requirements not met: LockedAutomaticMet if the automatic
        // ones fit, otherwise LockedAutomaticNotMet.
        if (areRequirementsMet)
        {
            if (areAutomaticRequirementsMet)
            {
                return UnlockState.LockedAllMet;
            }

            return UnlockState.LockedAutomaticNotMet;
        }

        if (areAutomaticRequirementsMet)
        {
            return UnlockState.LockedAutomaticMet;
        }

        return UnlockState.LockedAutomaticNotMet;
    }


    /// <summary>
    /// True when the level's manual requirement set is not empty. A null level gives false.
    /// </summary>
    public static bool IsLevelWithRequirements(LevelConfigAbstract level)
    {

        if (level == null)
        {
            Debug.LogError("Trying to get unlocked state for null level!");
            return false;
        }

        LevelRequirements requirements = GetRequirements(level.levelParameters.campaign, level.levelParameters.index);

        if (requirements.IsEmpty())
            return false;
        return true;
    }

    /// <summary>
    /// True only in the state where every prerequisite campaign is completed but
    /// IsCampaignAvailable still refuses, meaning the campaign's own requirements do not fit and
    /// none of its levels are started or completed.
    /// </summary>
    public static bool IsCampaignRequirementsNotMet(Campaign campaign)
    {
        UnlockState unlockState = GetCampaignUnlockState(campaign);
        return unlockState == UnlockState.LockedAutomaticMet;
    }


    public static bool IsCampaignUnlocked(Campaign campaign)
    {
        UnlockState unlockState = GetCampaignUnlockState(campaign);
        return unlockState == UnlockState.Unlocked;
    }

    /// <summary>
    /// A campaign is Unlocked if it is unlocked by default or its level 1 is already unlocked.
    /// Otherwise every campaign in its requirement list must be completed before
    /// IsCampaignAvailable decides. An empty list counts as met.
    /// </summary>
    public static UnlockState GetCampaignUnlockState(Campaign campaign)
    {
        if (The.campaignSetup.IsUnlockedByDefault(campaign))
        {
            return UnlockState.Unlocked;
        }

        if (IsLevelUnlocked(campaign, 1))
        {
            return UnlockState.Unlocked;
        }

        var areCampaignRequirementsMet = true;
        List<Campaign> campaignRequirements = The.campaignSetup.GetCampaignRequirements(campaign);
        foreach (var req in campaignRequirements) 
        {
            // Keeps looping after the first failure, but with && short-circuiting,
            // IsCampaignCompleted is not called again once one prerequisite is found incomplete.
            areCampaignRequirementsMet = areCampaignRequirementsMet && IsCampaignCompleted(req);
        }

        if (areCampaignRequirementsMet)
        {
            return IsCampaignAvailable(campaign);
        }

        return UnlockState.Locked;
    }

    /// <summary>
    /// A campaign counts as completed when its last level, the one whose index equals the level
    /// count, is completed. Earlier levels are not checked.
    /// </summary>
    public static bool IsCampaignCompleted(Campaign campaign) {
        var campaignProgress = GetCampaignProgress(campaign);

        if (campaignProgress == null) {
            return false;
        }

        return IsLevelCompleted( campaign, The.campaigns.GetLevelCount(campaign) );
    }

    /// <summary>
    /// The map is skipped only for a player with no completed levels. Even then, it is not skipped
    /// when the next level is beyond the first overall, or when it is a campaign's first level
    /// while startCampaignOnMap is set.
    /// </summary>
    public static bool CanSkipMap(LevelConfigAbstract next)
    {
        if (The.progress == null) {
            Debug.LogError("The.progress = null!");
        }
        var completedLevelsCount = GetTotalCompletedLevelsCount(The.progress);

        if(next != null)
        {
            if (next.levelParameters.index == 1 && startCampaignOnMap)
            {
                return false;
            }

            if (completedLevelsCount == 0 && next.levelParameters.indexTotal > 1)
            {
                return false;
            }
        }

        return completedLevelsCount == 0;
    }

    /// <summary>
    /// For each campaign with progress, collects the best scores of completed levels and sets
    /// lastLevel to the highest completed index. For example, completed levels 1, 2 and 5 give
    /// lastLevel 5. Null campaign entries are left out of the result.
    /// </summary>
    public static LevelsStatus GetAllLevelScores() {
        var result = new LevelsStatus { levels = new Dictionary<Campaign, CampaignInfo>() };

        foreach (var entry in The.progress.ProgressByCampaign) {
            var campaign = entry.Key;
            var campaignInfo = entry.Value;
            if (campaignInfo != null) {
				var localInfo = new CampaignInfo { levelScores = new Dictionary<int, int>(), lastLevel = 0 };
                var max = 0;

                foreach (var levelStatus in campaignInfo.levelProgress) {
                    var level = levelStatus.Value;
                    var levelIndex = levelStatus.Key;
                    if (level != null && IsCompleted(level)) {
                        max = Math.Max(max, levelIndex);
						localInfo.levelScores.Add(levelIndex, level.MaxScores);
                    }
                }

                localInfo.lastLevel = max;
                result.levels.Add(campaign, localInfo);
            }
        }

        return result;
    }

    /// <summary>
    /// Completion is judged by a positive best score, not by the state field.
    /// </summary>
    static bool IsCompleted(LevelProgress level) {
        return level.MaxScores > 0;
    }

    static bool IsStarted(LevelProgress level) {
        return level.MaxScores > 0 || level.TimesFailed > 0;
    }

	/// <summary>
	/// Adds the stars earned on every configured level to the save's bonus stars.
	/// </summary>
	public static int GetTotalStars() {
		var result = The.progress.bonusStars;
		foreach (var lvl in The.campaigns.GetAllLevels()) {
			if (lvl != null) {
				result += GetStars(lvl);
			}
		}

		return result;
	}
    
	public static int GetStarsInCampaign(Campaign campaign) {
		var result = 0;
		foreach (var lvl in The.campaigns.GetLevels(campaign)) {
			if (lvl != null) {
				result += GetStars(lvl);
			}
		}

		return result;
	}

	/// <summary>
	/// Counts three per non-null configured level in the campaign.
	/// </summary>
	public static int GetTotalStarsInCampaign(Campaign campaign) {
		var result = 0;
		foreach (var lvl in The.campaigns.GetLevels(campaign)) {
			if (lvl != null) {
				result += 3;
			}
		}

		return result;
	}

	/// <summary>
	/// Per campaign, holds the part of bought stars that AssignStars returned unused, keyed by the
	/// highest unlocked Normal campaign at the time of purchase.
	/// </summary>
	static Dictionary<Campaign, int> StarsBought = new Dictionary<Campaign, int>();
	static void AssignBoughtStars() {
		StarsBought[GetMaxUnlockedCampaign(LevelType.Normal)] = AssignStars(StarsBought[GetMaxUnlockedCampaign(LevelType.Normal)]);
	}

	/// <summary>
	/// Any amount left over is added to the current campaign's entry, which is created at 0 if it
	/// is missing. Star and campaign resource listeners are then told to refresh.
	/// </summary>
	public static void AssignBoughtStars(int amount) {
		var resultAmount = AssignStars(amount);

		var campaign = GetMaxUnlockedCampaign(LevelType.Normal);
		if (!StarsBought.ContainsKey(campaign))
		{
			StarsBought.Add(campaign, 0);
			Debug.Log("Stars bought not found for campaign:" + campaign);
		}

		StarsBought[campaign] += resultAmount;
		GuiBase.UpdateResourceListeners(ResourceType.Star, "AssignBoughtStars");
		GuiBase.UpdateResourceListeners(ResourceType.Campaigns, "AssignBoughtStarsToCampaign");
	}

	/// <summary>
	/// Walks the completed levels of the highest unlocked Normal campaign, taking up to 2 per level
	/// until the amount reaches zero. For example, 5 with three completed levels goes 5 → 3 → 1 →
	/// -1, and 0 is returned. With one completed level, 3 is returned.
	/// </summary>
	static int AssignStars(int amount) {

		var campaign = GetMaxUnlockedCampaign(LevelType.Normal);
		foreach( var lvl in The.campaigns.GetLevels(campaign) ) {
			if (amount <= 0) continue;
			if (!IsLevelCompleted(lvl)) continue;

			IncreaseStarsCount(lvl, Math.Min(amount, 2));
			amount -= 2;
		}

		return Mathf.Max(0, amount);
	}

	static void IncreaseStarsCount(LevelConfigAbstract level, int leftAmount) {
		if (!IsLevelCompleted(level)) {
			return;
		}
    }

    /// <summary>
    /// Проверить кампанию на доступность:
    /// кампания требует определённое число пройденных уровней или другие требования
    /// </summary>
    private static UnlockState IsCampaignAvailable(Campaign campaign) {
        // Campaign.None is treated as always available.
        if (campaign == Campaign.None) {
            Debug.Log("'None' campaign is available");
            return UnlockState.Unlocked;
        }

        // Any completed or started level keeps the campaign Unlocked, even if its requirements
        // would no longer fit.
        if (GetCompletedLevelsCount(campaign) > 0) {
            return UnlockState.Unlocked;
        }

        if (IsCampaignStarted(campaign)) {
            return UnlockState.Unlocked;
        }

        if (The.campaignSetup.GetRequirements(campaign).Fits(campaign)) {
            return UnlockState.Unlocked;
        }

        // All prerequisite campaigns are done, but the campaign's own requirements do not fit and
        // nothing in it has been played.
        return UnlockState.LockedAutomaticMet;
    }

    /// <summary>
    /// Returns the overall index of the last level of the last campaign of this type. It relies on
    /// that campaign having a config.
    /// </summary>
    public static int GetMaxLevelIndex(LevelType levelType)
    {
        var campaign = GetLastCampaignByLevelType(levelType);
        CampaignConfig campaignConfig = The.campaigns.GetCampaignConfig(campaign);
        return CampaignLevelIndex.ConstructCorrectLevelIndex(campaign, campaignConfig.levelCount).GetTotalIndex();
    }
    
    
    /// <summary>
    /// Counts the configured levels of the campaign that have a positive best score.
    /// </summary>
    public static int GetCompletedLevelsCount(Campaign campaign)
    {
        var out_count = 0;

        foreach (var lvl in The.campaigns.GetLevels(campaign))
        {
            if (IsLevelCompleted(lvl))
            {
                out_count++;
            }
        }

        return out_count;
    }

    /// <summary>
    /// True as soon as any level of the campaign has a score or a failure recorded.
    /// </summary>
    private static bool IsCampaignStarted(Campaign campaign) {
        foreach (var lvl in The.campaigns.GetLevels(campaign)) {
            if (IsLevelStarted(lvl)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Expired artifacts are removed from the save first, so this check also changes the list.
    /// </summary>
    public static bool HasArtifact(ArtifactKind artifactKind) {
        ExpireArtifacts();
        foreach(var artifact in The.progress.Artifacts) {
            if (artifact.ArtifactKind == artifactKind) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the single artifact of the kind after dropping expired ones. It returns null both
    /// when none exists and, with a warning, when more than one exists.
    /// </summary>
    public static Artifact GetArtifact(ArtifactKind artifactKind) {
        ExpireArtifacts();
        Artifact result = null;
        foreach (var artifact in The.progress.Artifacts) {
            if (artifact.ArtifactKind == artifactKind) {
                if (result != null) {
                    Debug.LogWarning("Has more than 1 artifact of kind: " + artifactKind);
                    return null;    
                }
                result = artifact;

            }
        }

        return result;
    }

  

    /// <summary>
    /// Only artifacts that can expire are dropped, and only once they have expired.
    /// </summary>
    static void ExpireArtifacts() {

        The.progress.Artifacts.RemoveAll( a => a.CanExpire() && a.IsExpired() );
    }

    /// <summary>
    /// Iterates a copy, because removing from a List while enumerating it throws. Returns true if
    /// at least one artifact was removed. Progress is not saved here.
    /// </summary>
    public static bool RemoveAllArtifacts(ArtifactKind artifactKind)
    {
		bool changed = false;
        var copyOfArtifacts = new List<Artifact>(The.progress.Artifacts);
        foreach(var artifact in copyOfArtifacts) 
        {
            if ( artifact.ArtifactKind == artifactKind ) 
            {
                changed |= The.progress.Artifacts.Remove( artifact );
            }
        }
		return changed;
    }

    /// <summary>
    /// The method takes duration before level, but the Artifact constructor takes level before
    /// duration. The save is written after each addition.
    /// </summary>
    public static void AddArtifact(ArtifactKind artifactKind, int duration, int level) {
        var artifact = new Artifact(artifactKind, level, duration);
        The.progress.Artifacts.Add(artifact);

        Saves.SaveProgress();
    }

    /// <summary>
    /// Adds an artifact at level 1.
    /// </summary>
    public static void AddArtifact(ArtifactKind artifactKind, int duration) {
        AddArtifact(artifactKind, duration, 1);
    }

    /// <summary>
    /// Adds an artifact with duration 0 and level 1.
    /// </summary>
    public static void AddArtifact(ArtifactKind artifactKind) {
        AddArtifact(artifactKind, 0);
    }

    public static int GetKeys(Campaign campaign, int level) {
        return The.progress.GetCampaignProgress(campaign).GetKeys(level);
    }

    public static void AddKey(Campaign campaign, int level) {
        AddKeys(1, campaign, level);
    }

    public static void AddKeys(int amount, Campaign campaign, int level) {
        The.progress.GetCampaignProgress(campaign).AddKeys(level, amount);
        Saves.SaveProgress();
    }

    /// <summary>
    /// Returns the keys still missing for a key-requirement level, or 0 for other requirement
    /// types. For example, needing 3 and holding 1 gives 2, and holding 5 gives 0 rather than -2.
    /// </summary>
    public static int GetRemainingKeys(Campaign campaign, int level) {
        var requirements = GetRequirements(campaign, level);
        if ( ! requirements.IsKeys() ) {
            return 0;
        }

        var result = requirements.GetKeys() - GetKeys(campaign, level);
        return Mathf.Max(0, result);
    }

    /// <summary>
    /// Opens the world map popup on the highest unlocked Normal campaign.
    /// </summary>
    public static void StartMaxCampaign() {
        var campaign = GetMaxUnlockedCampaign(LevelType.Normal);

        StartCampaign( campaign );
    }

    public static void StartCampaign(Campaign campaign) {
        WorldMapPopup.ShowPopup(campaign);
    }

    /// <summary>
    /// Raises the campaign's max unlocked index if needed, makes sure the level has an entry
    /// (adding an empty one if missing) and marks that entry unlocked.
    /// </summary>
    public static void UnlockLevel( Campaign campaign, int index ) {
        var campaignProgress = GetCampaignProgress( campaign );

		campaignProgress.maxUnlockedLevelIndex = Mathf.Max(campaignProgress.maxUnlockedLevelIndex, index);

        LevelProgress progress;
        if (!campaignProgress.levelProgress.TryGetValue(index, out progress)) {
            progress = new LevelProgress();
            campaignProgress.levelProgress.Add( index, progress );
        }

        progress.UnlockLevel();
    }

	/// <summary>
	/// Only moves the max unlocked index past this level. No score or entry is recorded, so
	/// IsLevelCompleted stays false for it.
	/// </summary>
	public static void CompleteLevel(Campaign campaign, int index) {
		var campaignProgress = GetCampaignProgress(campaign);

		campaignProgress.maxUnlockedLevelIndex = Mathf.Max(campaignProgress.maxUnlockedLevelIndex, index + 1);
	}

    /// <summary>
    /// Events that have not started are ignored. An event whose id is already stored only has that
    /// challenge marked valid again, so InvalidateChallenges, then AddChallenge for each current
    /// event, then CleanupChallenges keeps only the re-added, unexpired challenges.
    /// </summary>
    public static void AddChallenge(ChallengeEvent challengeEvent) {
        if (challengeEvent.NotStarted()) {
            return;
        }

        foreach (var chCompare in The.progress.Challenges) {
            if (chCompare.id == challengeEvent.id) {
				chCompare.valid = true;
                return;
            }
        }

        // The target is the current max unlocked level plus the event's level offset. For example,
        // level 4 with levels = 3 aims at level 7 of that campaign. A target that cannot be built
        // is logged and skipped.
        var currentCampaignIndex = GetMaxUnlockedLevelAndCampaign();
        var campaignIndex = CampaignLevelIndex.ConstructValidLevelIndex(currentCampaignIndex.campaign, currentCampaignIndex.levelIndex + challengeEvent.levels);
        if (campaignIndex == null) {
            Debug.LogError("Could not create challenge : bad level: " + currentCampaignIndex.campaign + "-" + (currentCampaignIndex.levelIndex + challengeEvent.levels));
            return;
        }

        The.progress.Challenges.Add(new Challenge(campaignIndex.campaign, campaignIndex.levelIndex, challengeEvent));
        Saves.SaveProgress();
    }

    public static void InvalidateChallenges() {
        foreach (var ch in The.progress.Challenges) {
			ch.valid = false;
		}
    }

    /// <summary>
    /// Removes challenges that were not revalidated since the last InvalidateChallenges, as well as
    /// expired ones.
    /// </summary>
    public static void CleanupChallenges() {
		The.progress.Challenges.RemoveAll(c => !c.valid || c.IsExpired());
    }

    /// <summary>
    /// Called from SetLevelCompleted. Expired challenges are removed along the way. Each started
    /// challenge aimed at this campaign and level has its reward processed and is then removed. The
    /// save is written once if anything was removed.
    /// </summary>
    static bool TriggerChallenge(Campaign campaign, int level) {
        if (The.progress.Challenges.Count == 0) return false;

        // Iterates a copy because challenges are removed from the real list inside the loop.
        var copy = new List<Challenge>(The.progress.Challenges);
	    var changed = false;
	    var challengeCompleted = false;
        foreach (var ch in copy) {
            if (ch.IsExpired()) {
				changed |= The.progress.Challenges.Remove(ch);
                continue;
            }

            if (ch.NotStarted()) {
				continue;
            }

            if (
                ch.campaign != campaign 
                || ch.targetLevel != level
            ) continue;

			ch.reward.Process();
			changed |= The.progress.Challenges.Remove(ch);
		    challengeCompleted = true;
		}

        if (changed) {
            Saves.SaveProgress();
        }

	    return challengeCompleted;
    }

    /// <summary>
    /// UnlockLevel works on The.progress, so the given save is swapped in while level 1 of the
    /// first campaign is unlocked and the initial boosters are added. The previous save is then put
    /// back.
    /// </summary>
    public static void SetupDefaultSave( ProgressAbstract progress )
    {
        var lastProgress = The.progress;
        progress.SaveVersion = 2;
        The.progress = progress;

        UnlockLevel( Campaign.FirstCampaign, 1 );
        
        foreach (var spell in The.spellSetup.GetInitialBoosters())
        {
            GlobalLogic.AddBoosterCount(spell.Key, spell.Value);
        }
        
        The.progress = lastProgress;
    }

    /// <summary>
    /// Unknown bonus ids are ignored. The reward is processed only when the save's SetBonusReceived
    /// reports true for this id.
    /// </summary>
    public static void SetBonusReceived(string bonusId)
    {
        var bonus = The.bonusSetup.GetHiddenBonus(bonusId);
        if (bonus == null)
        {
            return;
        }

        if (The.progress.SetBonusReceived(bonusId))
        {
            bonus.GetReward().Process();
        }
    }
}
