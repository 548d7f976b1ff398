/*
 * Registry of level configs grouped by campaign, plus an optional declared level count per
 * campaign that can exceed the number of stored configs. GetCampaign creates and stores an empty
 * list for any campaign it is asked about. GetLevels, GetLevelByIndex, Set and SetLevelCount all
 * go through it, so after any of them HasCampaign is true for that campaign. GetLevelCount reports
 * the larger of the list length and the declared count, and the total and progress helpers build
 * on that figure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Campaigns {

    /// <summary>
    /// Declared counts written by SetLevelCount and read only in GetLevelCount. Clear leaves this
    /// dictionary intact.
    /// </summary>
    private Dictionary<Campaign, int> levelCount = new Dictionary<Campaign, int>();
    private Dictionary<Campaign, List<LevelConfigAbstract>> campaigns = new Dictionary<Campaign, List<LevelConfigAbstract>>();

    public Campaigns() {

    }

    public List<LevelConfigAbstract> GetLevels(Campaign campaign) {
        return GetCampaign(campaign);
    }

    public bool HasCampaign(Campaign currentCampaign)
    {
        return campaigns.ContainsKey(currentCampaign);
    }

    /// <summary>
    /// Yields keys in dictionary order, which the Dictionary type does not promise to match enum
    /// order.
    /// </summary>
    public IEnumerable<Campaign> GetCampaigns()
    {
        foreach (var c in campaigns.Keys)
            yield return c;
    }

    /// <summary>
    /// The info comes from The.config, not from this registry. When the campaign is absent it
    /// returns null after logging.
    /// </summary>
    public CampaignConfig GetCampaignConfig(Campaign campaign)
    {
        if (!The.config.campaignInfo.ContainsKey(campaign))
        {
            Debug.LogError("campaignInfo for " + campaign + " is not set, are you sure you select your game in Build Menu after git update?");
            return null;
        }
        return The.config.campaignInfo[campaign];
    }

    /// <summary>
    /// Lazily yields every stored entry, including null placeholders left by Set.
    /// </summary>
    public IEnumerable<LevelConfigAbstract> GetAllLevels()
    {
        foreach (var campainKVpair in campaigns)
        {
            foreach (var l in GetLevels(campainKVpair.Key))
            {
                yield return l;
            }
        }
    }

    public List<LevelConfigAbstract> GetCampaign(Campaign campaign) {
        List<LevelConfigAbstract> result;
        // A miss adds a new empty list under this campaign, so the lookup itself registers the
        // campaign.
        if (campaigns.TryGetValue(campaign, out result)) {
            return result;
        }
        result = new List<LevelConfigAbstract>();
        campaigns.Add(campaign, result);
        return result;
    }

    /// <summary>
    /// Matches on levelParameters.index rather than list position, skipping null gaps. Returns null
    /// if nothing matches, with a warning only when assert is true.
    /// </summary>
    public LevelConfigAbstract GetLevelByIndex(Campaign campaign, int index, bool assert = true)
    {
        List<LevelConfigAbstract> list = GetCampaign(campaign);
        foreach (var levelConfigAbstract in list)
        {
            if (levelConfigAbstract != null && levelConfigAbstract.levelParameters.index == index)
                return levelConfigAbstract;
        }
        if (assert)
            Debug.LogWarning("Index " + index + " not found for campaign " + campaign + " ( Level count = " + list.Count + ")");
        return null;
    }

    public int GetMaxStarsInCampaign(Campaign campaign) {
        return GetLevelCount(campaign) * The.setup.maxStars;
    }


    /// <summary>
    /// Example: 3 stored configs and a declared count of 10 gives 10. With no declared count it
    /// gives 3. An unknown campaign gives 0 without adding an entry.
    /// </summary>
    public int GetLevelCount(Campaign campaign) {
        int result = 0;
        List<LevelConfigAbstract> list;
        if (campaigns.TryGetValue(campaign, out list)) {
            result = list.Count;
        }
        int count;
        if (levelCount.TryGetValue(campaign, out count)) {
            result = Mathf.Max(result, count);
        }
        return result;
    }

    public Campaign GetMaxCampaignFromListWithLevels(Dictionary<Campaign, CampaignInfo> levels)
    {
        // Picks the highest enum value among campaigns that either have a level with more than
        // zero stars or have no score data at all. Campaigns whose scores are all zero are
        // skipped. Example: {A: no scores, B: level 2 with 0 stars} gives A. An empty dictionary
        // gives None.
        Campaign result = Campaign.None;
        foreach (var campaignLevels in levels) {
            Campaign campaign = campaignLevels.Key;
            CampaignInfo campaignInfo = campaignLevels.Value;
            if (campaignInfo.levelScores != null && campaignInfo.levelScores.Count > 0)
            {
                foreach (KeyValuePair<int, int> levelScore in campaignInfo.levelScores)
                {
                    int levelStars = levelScore.Value;
                    if (levelStars > 0 && result != campaign)
                        result = (Campaign)Math.Max ((int)campaign, (int)result);
                }
            }
            else 
                result = (Campaign)Math.Max((int)campaign, (int)result);
        }
        return result;
    }

    //вернет индекс в общей последовательности
    public int GetMaxTotalIndexFromListWithLevels(Dictionary<Campaign, CampaignInfo> levels)
    {
        // Each starred level is turned into its position across all campaigns through
        // ConstructValidLevelIndex, which clamps an index past the last campaign to that
        // campaign's final level, and the largest position is kept. A campaign without scores
        // contributes its lastLevel as is. Null input gives 0.
        int result = 0;
        if (levels == null)
            return result;
        foreach (var campaignLevels in levels)
        {
            Campaign campaign = campaignLevels.Key;
            CampaignInfo campaignInfo = campaignLevels.Value;
            if (campaignInfo.levelScores != null && campaignInfo.levelScores.Count > 0)
            {
                foreach (KeyValuePair<int, int> levelScore in campaignInfo.levelScores)
                {
                    int levelStars = levelScore.Value;
                    if (levelStars > 0)
                    {
                        var level = CampaignLevelIndex.ConstructValidLevelIndex(campaign, levelScore.Key);
                        int totalIndex = level.GetTotalIndex();
                        result = Math.Max(totalIndex, result);
                    }
                }
            }
            else
                result = Math.Max(campaignInfo.lastLevel, result);
        }
        return result;
    }

    public Campaign GetMaxCampaignFromList(List<Campaign> campaigns) {
        // Compares by enum value. An empty list gives None.
        Campaign result = Campaign.None;
        foreach (var campaign in campaigns) {
            if (campaign > result)
                result = campaign;
        }
        return result;
    }

    public void Clear()
    {
        // Only the level lists are dropped. Declared counts stay, but GetTotalLevelCount no longer
        // includes them because it iterates the lists' keys.
        campaigns.Clear();
    }

    public void Add(Campaign campaign, LevelConfigAbstract level)
    {
        List<LevelConfigAbstract> list = GetCampaign(campaign);
        // If the first entry is a null placeholder left by Set, the whole list is cleared before
        // appending, including any real configs after it. Example: [null, null, x] becomes
        // [level].
        if (list.Count > 0 && list[0] == null)
        {
            list.Clear();
        }
        list.Add(level);
    }

    public void SetLevelCount(Campaign campaign, int count)
    {
        // Fetching the list registers the campaign, so HasCampaign turns true even before any
        // config is added.
        List<LevelConfigAbstract> campaignLevels = GetCampaign(campaign);
        levelCount[campaign] = count;
    }

    public int GetTotalLevelCount()
    {
        int result = 0;
        foreach (var campaignKV in campaigns)
        {
            result += GetLevelCount(campaignKV.Key);
        }
        return result;
    }

    /// <summary>
    /// Index is 1-based, and the list is padded with nulls up to it. Example: an empty list with
    /// index 3 becomes [null, null, level]. An index of 0 makes the indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void Set(Campaign campaign, int index, LevelConfigAbstract level)
    {
        List<LevelConfigAbstract> campaignLevels = GetCampaign(campaign);
        while (campaignLevels.Count < index)
        {
            campaignLevels.Add(null);
        }
        campaignLevels[index-1] = level;
        The.config.UpdateLevelCount(campaign, index);
    }

    public int GetCampaignCount() {
        return campaigns.Count;
    }
}
