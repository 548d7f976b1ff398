/*
 * Orders campaigns by walking the Campaign enum values and skipping any campaign that has no
 * levels in The.campaigns. The previous and next campaign lookups build on that order. The first
 * campaign with levels that comes after None counts as unlocked by default, and each campaign
 * requires only its predecessor.
 */
using System.Collections.Generic;

public class CampaignSetupAbstract
{
    /// <summary>
    /// Keeps the last campaign with levels seen before reaching the argument; a value never met in
    /// the loop yields the last campaign with levels overall.
    /// </summary>
    public Campaign GetPrevCampaign(Campaign campaign)
    {
        var prevCampaign = Campaign.None;
        foreach (Campaign c in System.Enum.GetValues(typeof (Campaign)))
        {
            if (campaign == c)
                return prevCampaign;
            if (The.campaigns.GetLevelCount(c) > 0)
                prevCampaign = c;
        }

        return prevCampaign;
    }

    public Campaign GetNextCampaign(Campaign campaign)
    {
        foreach (Campaign c in System.Enum.GetValues(typeof (Campaign)))
        {
            if (campaign < c && The.campaigns.GetLevelCount(c) > 0)
                return c;
        }

        return Campaign.None;
    }

    public bool IsUnlockedByDefault(Campaign campaign)
    {
        return GetNextCampaign(Campaign.None) == campaign;
    }

    public List<Campaign> GetCampaignRequirements(Campaign campaign)
    {
        var prevCampaign = GetPrevCampaign(campaign);
        if (prevCampaign == Campaign.None)
            return new List<Campaign>();
        else
            return new List<Campaign>() {prevCampaign};
    }

    public LevelRequirements GetRequirements(Campaign currentCampaign)
    {
        return new LevelRequirements();
    }

    public Race GetRace(Campaign campaign)
    {
        return Race.None;
    }
}
