using UnityEngine;

/// <summary>
/// A campaign plus a 1-based level index within it. Total level numbers count through held
/// campaigns in enum order.
/// </summary>
public class CampaignLevelIndex {
    public Campaign campaign;
    public int levelIndex;

    private CampaignLevelIndex(Campaign newcampaign, int newlevelIndex) {
        campaign = newcampaign;
        levelIndex = newlevelIndex;
    }

    /// <summary>
    /// Возвращает абсолютный уровень: 30 уровень - Africa 3ий
    /// </summary>
    /// <param name="totalIndex"></param>
    /// <returns></returns>
    public static CampaignLevelIndex GetCampaignLevelIndex(int totalIndex, bool ingoreLastCampaignSize = false)
    {
        // Subtracts each held campaign's level count in enum order. Example: counts 10 and 20,
        // total 25 gives the second campaign at index 15; total 10 stays in the first because the
        // test is >=.
        int newPos = totalIndex;
        int previousPos = totalIndex;
        Campaign previousCampaign = Campaign.None;
        var enumValues = System.Enum.GetValues(typeof(Campaign));
        foreach (Campaign campaign in enumValues)
        {            
            if (The.campaigns.HasCampaign(campaign))
            {
                int levelscount = The.campaigns.GetLevelCount(campaign);
                if (levelscount >= newPos)
                    return new CampaignLevelIndex(campaign, newPos);

                previousPos = newPos;
                previousCampaign = campaign;
                newPos -= levelscount;
            }
            else
            {
                // A campaign that is not held is skipped without using up any indices.
                if (The.config.HasFlag(Flag.MapLog))
                    Debug.LogError("Campaign " + campaign + " was not found in array:" + enumValues.Length);
            }
        }
        // Past the end, the flag returns the last held campaign with the index not yet reduced.
        // Example: counts 10 and 20, total 35 gives the second campaign at index 25. Without the
        // flag the result is null.
        if (ingoreLastCampaignSize)
            return new CampaignLevelIndex(previousCampaign,previousPos);
        return null;
    }

    /// <summary>
    /// Возвращает абсолютный уровень:   Africa 3ий -   30 уровень
    /// </summary>
    /// <param name="levelConfig">levelParameters.campaign, levelParameters.index.</param>
    /// <returns></returns>
    public static int GetLevelNumber(LevelConfigAbstract levelConfig)
    {
        return GetLevelNumber(levelConfig.levelParameters.campaign, levelConfig.levelParameters.index);
    }

    public int GetTotalIndex()
    {
        return GetLevelNumber(campaign, levelIndex);
    }

    /// <summary>
    /// Возвращает абсолютный уровень:   Africa 3ий -   30 уровень
    /// </summary>
    /// <param name="campaign"></param>
    /// <param name="indexInCampaign"></param>
    /// <returns></returns>
    public static int GetLevelNumber(Campaign campaign, int indexInCampaign, bool ignoreOverload = false, bool assert = true)
    {
        // An unknown campaign, or an index above its count without ignoreOverload, gives 0.
        if (!The.campaigns.HasCampaign(campaign))
        {
            if (assert)
                Debug.LogError("No such campaign:" + campaign + " with index: " + indexInCampaign);
            return 0;
        }
        int campaignLevelsCount = The.campaigns.GetLevelCount(campaign);

        if (!ignoreOverload && indexInCampaign > campaignLevelsCount)
        {
            Debug.LogError("Wrong level index " + indexInCampaign + " for campaign " + campaign + " " + campaignLevelsCount);
            return 0;
        }

        // Sums the counts of held campaigns declared before this one. Example: counts 10 and 20,
        // level 3 of the second gives 13.
        int totalLevelsCount = 0;
        var array = System.Enum.GetValues(typeof (Campaign));
        foreach (Campaign prevCampaign in array )
        {            
            // The else binds to the inner if, so both branches see only held campaigns.
            if (The.campaigns.HasCampaign(prevCampaign))
            if (prevCampaign < campaign)
            {
                    totalLevelsCount += The.campaigns.GetLevelCount(prevCampaign); 
            }
            else if (prevCampaign == campaign || ignoreOverload)
            {
                return totalLevelsCount + indexInCampaign;
            }
        }
        // Reached only when the campaign is held but is not a declared Campaign value.
        if (assert)
            Debug.LogError("Failed to fetch campaign " + campaign + " with index: " + indexInCampaign);
        return 0;                
    }

    public override string ToString()
    {
        return campaign + " - #" + levelIndex;
    }

    /// <summary>
    /// Конвертирует уровень из конфига в uniqlevelnumber кампании
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static CampaignLevelIndex ConvertLevelConfig(LevelConfigAbstract level)
    {
        if (level == null)
        {
            Debug.LogError("Level convertion failed - level is null!");
            return null;
        }
        return new CampaignLevelIndex(level.levelParameters.campaign, level.levelParameters.index);
    }

    /// <summary>
    /// Возможные варианты: 
    ///  - есть предыдущий уровень в той же кампании
    ///  - есть последний уровень в предыдущей непустой кампании
    ///  - нет уровней, возвращается пустая конфигурация
    /// </summary>
    /// <param name="newcampaign"></param>
    /// <param name="newlevelIndex"></param>
    /// <returns></returns>
    public static CampaignLevelIndex GetPrevLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        // Index 1 steps to the last level of the previous campaign from campaignSetup, and to null
        // at the first campaign. Any other index, including 0 or negative, just decrements within
        // the same campaign.
        if (newlevelIndex == 1)
        {
            var prevcampaign = The.campaignSetup.GetPrevCampaign(newcampaign);
            if (prevcampaign == Campaign.None)
                return null;
            return new CampaignLevelIndex(prevcampaign, The.campaigns.GetLevelCount(prevcampaign));
        }

        return new CampaignLevelIndex(newcampaign, newlevelIndex - 1);
    }

    /// <summary>
    /// Возможные варианты: 
    ///  - есть предыдущий уровень в той же кампании
    ///  - есть последний уровень в предыдущей непустой кампании
    ///  - нет уровней, возвращается пустая конфигурация
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static CampaignLevelIndex GetPrevLevelIndex(LevelConfigAbstract level)
    {
        return GetPrevLevelIndex(level.levelParameters.campaign, level.levelParameters.index);
    }

    /// <summary>
    /// Возможные варианты:
    ///  - есть следующий уровень в той же кампании
    ///  - есть первый уровень в следующей непустой кампании
    ///  - индекс следующего уровня, лиюо пустая конфигурация
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static CampaignLevelIndex GetNextLevelConfig(LevelConfigAbstract level)
    {
        return GetNextLevelConfig(level.levelParameters.campaign, level.levelParameters.index);
    }

    public static CampaignLevelIndex GetPrevLevelConfig(LevelConfigAbstract level)
    {
        return GetPrevLevelConfig(level.levelParameters.campaign, level.levelParameters.index);
    }

    /// <summary>
    /// index + 1 may pass the campaign's count; ConstructCorrectLevelIndex carries it into the next
    /// campaign.
    /// </summary>
    public static CampaignLevelIndex GetNextLevelConfig(Campaign campaign, int index)
    {
        return ConstructCorrectLevelIndex(campaign, index+1);
    }

    public static CampaignLevelIndex GetPrevLevelConfig(Campaign campaign, int index)
    {
        return ConstructCorrectLevelIndex(campaign, index - 1);
    }

    /// <summary>
    /// Если запросить Droughts 16й уровень, а в Droughts всего 10 уровней - будет попроашено сконструировать правильную
    /// комбинацию -- Desert 6ой уровень
    /// </summary>
    /// <param name="newcampaign"></param>
    /// <param name="newlevelIndex"></param>
    /// <returns></returns>
    public static CampaignLevelIndex ConstructCorrectLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        Campaign currentCampaign = newcampaign;
        int currentIndex = newlevelIndex;

        if (newcampaign == Campaign.None && newlevelIndex == 0)
            return null;

        // Index 0 means the last level of the previous campaign. With no previous campaign it
        // continues as Campaign.None with index 0.
        if (currentIndex == 0 && currentCampaign > Campaign.None)
        {
            currentCampaign = The.campaignSetup.GetPrevCampaign(currentCampaign);
            if (currentCampaign > Campaign.None)
                currentIndex = The.campaigns.GetLevelCount(currentCampaign);
        }

        // The excess carries into later campaigns in campaignSetup order, skipping empty ones, and
        // gives null past the last. Negative indices pass through unchanged.
        while (currentIndex > The.campaigns.GetLevelCount(currentCampaign))
        {
            currentIndex -= The.campaigns.GetLevelCount(currentCampaign);
            currentCampaign = The.campaignSetup.GetNextCampaign(currentCampaign);
            if (currentCampaign == Campaign.None)
                return null;
        }
        return new CampaignLevelIndex(currentCampaign, currentIndex);
    }

    /// <summary>
    /// Если запросить Droughts 16й уровень, а в Droughts всего 10 уровней - будет попроашено сконструировать правильную
    /// комбинацию -- Droughts 10ий уровень
    /// </summary>
    /// <param name="newcampaign"></param>
    /// <param name="newlevelIndex"></param>
    /// <returns></returns>
    public static CampaignLevelIndex ConstructValidLevelIndex(Campaign newcampaign, int newlevelIndex)
    {
        Campaign campaign = newcampaign;
        int levelIndex = newlevelIndex;

        if (newcampaign == Campaign.None && newlevelIndex == 0)
        {
            return null;
        }

        if (levelIndex == 0 && campaign > Campaign.None)
        {
            campaign = The.campaignSetup.GetPrevCampaign(campaign);
            if (campaign > Campaign.None)
                levelIndex = The.campaigns.GetLevelCount(campaign);
        }

        // The carry works as above, but running past the last campaign clamps to its final level.
        // Example: last campaign of 20 levels and index 25 gives level 20.
        while (levelIndex > The.campaigns.GetLevelCount(campaign))
        {
            levelIndex -= The.campaigns.GetLevelCount(campaign);
            var prvCampaign = campaign;
            campaign = The.campaignSetup.GetNextCampaign(campaign);            
            if (campaign == Campaign.None)
            {
                return new CampaignLevelIndex(prvCampaign, The.campaigns.GetLevelCount(prvCampaign));
            }
        }
        return new CampaignLevelIndex(campaign, levelIndex);
    }
}
