/*
 * Static front for achievements and leaderboards that holds one backend in instance and the
 * callback given to Init. Init creates the Google Play backend only when the feature list names
 * that library, then initializes and authenticates it. The platform then calls
 * ProcessAuthentication, which refreshes the login buttons and forwards the result. Reporting goes
 * through Unity's Social API after an authentication check and a lookup that turns campaign and
 * level into backend ids.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardAchievementService : MonoBehaviour
{
    public static LeaderboardAchievementAbstract instance;
    static Action<bool> onAuthenticated;

    public static void Init(Action<bool> callback)
    {
        onAuthenticated = callback;

        Debug.Log("initialize leaderboard/achievement service");

        // No other backend is created here, so without this feature instance keeps its previous
        // value. If that is null, the static wrappers that use it fail.
        if (The.config.featureList.Contains("Android: Google Play Games Library")) {
            instance = new LeaderboardAchievementGooglePlus();
        }

        if (instance != null) {
            instance.Init();
            instance.Authenticate();
        }
        else {
            Debug.LogError("Could not create LeaderboardAchievementService instance");
        }
    }

    public static bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    public static string GetUserId()
    {
        return Social.localUser.id;
    }

    public static void ShowLeaderboard(string leaderboardName)
    {
        instance.ShowLeaderboard(leaderboardName);
    }

    public static void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        ShowLeaderboard(instance.GetLeaderboardId(campaign, levelIndex));
    }
        
    public static void PublishScore(Campaign campaign, int levelIndex, long score) 
    {		
        if (!IsAuthenticated()) {
            Debug.Log("Not authenticated to report scores");
            return;
        }

        string leaderboardId = instance.GetLeaderboardId(campaign, levelIndex);
        // Backends return an empty id for unknown levels, so no score is reported for a level
        // without a leaderboard.
        if (!string.IsNullOrEmpty(leaderboardId)) {
            ReportScore(score, leaderboardId);
        } else {
            Debug.Log("No id found for leaderboard - " + leaderboardId);
        }
    }

    public static void ProcessAuthentication(bool success) {
        if (success) {
            Debug.Log("Game center authenticated for user: " + Social.localUser.id);
        } else {
            Debug.Log("Failed to authenticate with Game Center.");
        }		

        LoginButtons.SyncAllLoginButtons();

        // onAuthenticated must have been set by Init; it is called on both success and failure.
        onAuthenticated.Invoke(success);
    }


    public void ResetAchievementProgress() {
        GameCenterPlatform.ResetAllAchievements (resetResult => {
            Debug.Log(resetResult ? "Achievements have been Reset" : "Achievement reset failure.");;
        });

    }
    public static void UnlockAchievement(string campaign, int index) 
    {
        if (!IsAuthenticated())
        {
            Debug.Log("Not authenticated to unlock achievements");
            return;
        }

        string achievementId = instance.GetAchievementId(campaign, index);
        if (string.IsNullOrEmpty(achievementId)) {
            Debug.Log("No id found for achievement - " + campaign + " " + index);
            return;
        }

        // Progress 100 marks the achievement as fully completed in a single report.
        ReportAchievement(achievementId, 100.0f);
    }

    #region Reporting

    static void ReportAchievement (string achievementId, double progress)
    {
        Debug.Log("Reporting progress " + progress + " on achievement " + achievementId);

        Social.ReportProgress(achievementId, progress, success => {
            Debug.Log(success ? "Successfully reported achievement " + achievementId : "Failed to report achievement " + achievementId);
        });
    }

    static void ReportScore(long score, string leaderboardID)
    {
        Debug.Log("Reporting score "+ score + " on leaderboard " + leaderboardID);

        Social.ReportScore(score, leaderboardID, success => {
            Debug.Log(success ? "Successfully reported score to leaderboard " + leaderboardID : "Failed to report score to leaderboard " + leaderboardID);
        });
    }

    public static void ShowUI()
    {
        instance.ShowUI();
    }

    #endregion

}
