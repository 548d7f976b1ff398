/*
 * Game Center backend for the leaderboard and achievement service. Init turns on the built-in
 * completion banner, and Authenticate reports through
 * LeaderboardAchievementService.ProcessAuthentication. Ids are built directly: achievement
 * ("forest", 2) becomes "ACH_FOREST2", and leaderboards put the campaign level number after
 * "LEAD_".
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardAchievementGameCenter : LeaderboardAchievementAbstract
{
    #region implemented abstract members of LeaderboardAchievementAbstract

    public override void Init()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
    }
		
    public override void Authenticate()
    {
        Social.localUser.Authenticate(LeaderboardAchievementService.ProcessAuthentication);
    }

    public override void ShowLeaderboard(string leaderboardName)
    {
        GameCenterPlatform.ShowLeaderboardUI(leaderboardName, TimeScope.AllTime);
    }

    public override string GetLeaderboardId(Campaign campaign, int levelIndex)
    {
        return "LEAD_" + CampaignLevelIndex.GetLevelNumber(campaign, levelIndex, false, true);
    }

    public override string GetAchievementId(string campaign, int index)
    {
        return "ACH_" + campaign.ToUpper() + index;
    }

    public override void ShowUI()
    {
        Social.ShowAchievementsUI();
    }

    #endregion
}
