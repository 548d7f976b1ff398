/*
 * Google Play Games backend that maps internal codes to store ids through two lookup tables,
 * loaded from text resources named after the game id. Init must run before any id lookup, since
 * both maps are null until then. A missing resource leaves an empty map, so every lookup in it
 * misses.
 */
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class LeaderboardAchievementGooglePlus : LeaderboardAchievementAbstract
{
    private Dictionary<string,string> leaderboards;
    private Dictionary<string,string> achievements;

    #region implemented abstract members of LeaderboardAchievementAbstract

    public override void Init()
    {
        TextAsset achivements = Resources.Load<TextAsset>("achievements" + GlobalSetup.gameId);
        TextAsset leaderboards = Resources.Load<TextAsset>("leaderboards" + GlobalSetup.gameId);

        if (achivements != null) {
            this.achievements = DictionaryParser.Parse( achivements.text );
        }
        else {
            this.achievements = new Dictionary<string, string>();
        }

        if (leaderboards != null) {
            this.leaderboards = DictionaryParser.Parse( leaderboards.text );
        }
        else {
            this.leaderboards = new Dictionary<string,string>();
        }
    }

    public override void Authenticate ()
    {
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate( LeaderboardAchievementService.ProcessAuthentication);
    }

    public override void ShowLeaderboard(string leaderboardName)
    {
        // A null platform or an empty name only logs, so an unknown leaderboard opens no UI.
        if (PlayGamesPlatform.Instance != null && !string.IsNullOrEmpty(leaderboardName)) {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardName);
        }
        else {
            Debug.Log("PlayGamesPlatform ShowLeaderboard instance is null for leaderboard " + leaderboardName);
        }
    }

    public override string GetLeaderboardId(Campaign campaign, int levelIndex)
    {		
        string code = "LEAD_" + campaign.ToString().ToUpper() + levelIndex;

        string id;
        // Codes such as "LEAD_MAIN3" are looked up in upper case, so table keys must be upper case
        // too. A miss falls back to GooglePlus.GetLeaderboardName.
        if (leaderboards.TryGetValue(code.ToUpper(), out id)) {
            Debug.Log("Leaderboard " + code + " found:" + id);
            return id;
        }
        Debug.LogWarning("Leaderboard not found for level: " + campaign + "-" + levelIndex + " -> asking GooglePlus.GetLeaderboardName");

        return GooglePlus.GetLeaderboardName(campaign, levelIndex);
    }

    public override string GetAchievementId(string campaign, int index)
    {
        string code = "ACH_" + campaign.ToUpper() + index;

        string id;
        // A missing achievement returns an empty string, which UnlockAchievement in the service
        // treats as nothing to report.
        if (achievements.TryGetValue(code.ToUpper(), out id)) {
            Debug.Log("Achievement " + code + " found:" + id);
            return id;
        }
        Debug.Log("Achievement not found for level: " + campaign + "-" + index);

        return string.Empty;
    }

    public override void ShowUI()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    #endregion
}
