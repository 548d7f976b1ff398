/*
 * Button that opens the leaderboard UI and, when a level config is loaded, that level's
 * leaderboard. It shows itself only when leaderboards are enabled and Google login is not
 * available. The last instance to awake is kept in a static field, so other code can re-sync its
 * visibility through SyncInstance.
 */
using UnityEngine;

public class AchievementsButton : SimpleButton {

    static AchievementsButton instance;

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
        // Clears the static only if it still points here, so a newer instance that awoke first is
        // not dropped.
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

        LevelConfigAbstract levCfg = The.levelAbstract;
        Debug.Log("Opening leaderboards for:" + levCfg);
        if (levCfg != null)
        {
            Integration.ShowLeaderboard(levCfg.levelParameters.campaign, levCfg.levelParameters.index);
        }
    }

    private void SyncVisibility()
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
