/*
 * Opens the leaderboard UI through LeaderboardAchievementService on click, and is visible only
 * when leaderboards are enabled and Google login is unavailable. A static instance lets
 * SyncInstance refresh visibility from elsewhere. OnDestroy clears it only if it still points
 * here, so a newer button's registration survives an older one's destruction.
 */
using UnityEngine;

public class LeaderboardsButton : SimpleButton
{
    static LeaderboardsButton instance;

    internal void DefaultFill()
    {

    }
    void Awake()
    {
        DefaultFill();
        instance = this;
    }
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        Sync();
    }
    void OnClick()
    {
        OpenLeaderboards();
    }
    void OpenLeaderboards()
    {
        LeaderboardAchievementService.ShowUI();
    }
    void SyncVisibility()
    {
        if (Integration.EnabledLeaderboards() && !Auth.CanLoginWithGoogle())
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }

    public static void SyncInstance()
    {
        if (instance != null)
        {
            instance.Sync();
        }
    }
}
