/*
 * Exit-confirmation popup that can also promote one non-featured house game. ShowPopup takes the
 * preloaded popup and calls Init, which wires buttons, starts the daily countdown and, on the
 * first Init of the run, walks the more-games list from index 0 until a small banner is collected
 * or no ad comes back. The result is cached statically for later openings. Yes or Escape quits the
 * app, No cancels, More Games opens another popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmerexPopupGameExit : IngamePopup
{
    public UITexture BannerImage;
    public TweenAlpha Flashe;

    /// <summary>
    /// Set once the banner walk ends; later Inits reuse gamesSmall without downloading.
    /// </summary>
    private static bool alreadyDone;
    public static bool spawned = false;

    public GameObject LoadingPrefab;
    private GameObject SpawnedLoader;

    public UIButton MoreGamesButton;
    public UIButton YesButton;
    public UIButton NoButton;

    public CountDown labelCountdown;

    /// <summary>
    /// Static cache holding at most one small banner with its index, since FetchGameInfo adds only
    /// while Count is below 1.
    /// </summary>
    private static List<KeyValuePair<HouseAdInfo, int>> gamesSmall = null;
    private static ZenmerexPopupGameExit popup;

    internal Action onTimerFinish;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof(ZenmerexPopupGameExit));
    }

    public static void ShowPopup()
    {
        if (PopupExists())
        {
            // Reuses the preloaded instance rather than creating one.
            popup = PrefabLibrary.GetPreloadedPopup(typeof(ZenmerexPopupGameExit)) as ZenmerexPopupGameExit;
            popup.StartAnimation();
            popup.Init();
            spawned = true;
            Debug.Log("ZenmerexPopupGameExit");
        }
        else
        {
            Debug.LogWarning("ZenmerexPopupGameExit not found!");
        }
    }

    public static void ClosePopup()
    {
        if (spawned)
        {
            spawned = false;
            if (popup != null)
            {
                popup.Cancel();
            }
        }
    }

    public void Init()
    {
        SetOnEscapeAction(CloseApp);
        CheckDailyTimer();

        EventDelegate.Set(MoreGamesButton.onClick, () => { MoreGamesClicked(); });
        EventDelegate.Set(YesButton.onClick, () => { YesClicked(); });
        EventDelegate.Set(NoButton.onClick, () => { NoCLicked(); });

        if (!alreadyDone)
        {
            SpawnLoader();
            gamesSmall = new List<KeyValuePair<HouseAdInfo, int>>();

            // Starts the chain at index 0; FetchGameInfo requests each following index.
            VgHouseAdsManager.LoadMoreGamesBannerAndProcess(0, FetchGameInfo);
        }
        else
        {
            UpdateBanner();
        }
    }

    void FetchGameInfo(HouseAdInfo info, int index)
    {
        // Featured results are skipped and the next index is requested; a null result or a
        // collected banner ends the walk.
        if (info != null && gamesSmall.Count < 1)
        {
            bool featured = info.featured;
            if (!featured)
            {
                gamesSmall.Add(new KeyValuePair<HouseAdInfo, int>(info, index));
            }
            VgHouseAdsManager.LoadMoreGamesBannerAndProcess(index + 1, FetchGameInfo);
            return;
        }

        else
        {
            // Reached with a null result or once a banner is collected; the spinner is removed and
            // the banner shown.
            alreadyDone = true;
            CleanLoader();
            UpdateBanner();
        }
    }

    private void SpawnLoader()
    {
        // Spawned as a child of the banner image at its position, so it covers the banner area
        // while loading.
        SpawnedLoader = (GameObject)GameObject.Instantiate(LoadingPrefab, BannerImage.transform.position, Quaternion.identity, BannerImage.transform);
    }

    private void CleanLoader()
    {
        Destroy(SpawnedLoader);
    }

    void UpdateBanner()
    {
        // With nothing collected the banner keeps its current texture and no flash plays.
        if (gamesSmall != null && gamesSmall.Count > 0)
        {
            LoadGame(gamesSmall[0].Key, BannerImage);
            Flashe.ResetToBeginning();
            Flashe.PlayForward();
        }
    }

    private void LoadGame(HouseAdInfo info, UITexture img)
    {
        if (info == null)
        {
            return;
        }
        
        img.mainTexture = info.bannerimg;
    }

    public void MoreGamesClicked()
    {
        Cancel();
        ZenmerexPopupMoreGames5.ShowPopup();
    }

    public void YesClicked()
    {
        CloseApp();
    }

    public void NoCLicked()
    {
        Cancel();
    }

    private void CloseApp()
    {
        Cancel();
        Debug.Log("Application.Quit()");
        Integration.NotifyWhenLivesFull(false);
        Application.Quit();
    }

    void CheckDailyTimer()
    {
        if (Auth.loginData == null)
        {
            return;
        }
        long ticks = Auth.loginData.loginToken.nextDayServerTime;
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ticks).ToLocalTime(); //We need to convert the time we get from the server in miliseconds, and convert that into local time
        if (labelCountdown != null)
        {
            NGUITools.SetActiveSelf(labelCountdown.gameObject, true);
            long seconds = (long)(time - DateTime.Now).TotalSeconds;
            // Math.Abs turns a time already passed into a positive count: 90 s ago gives 90.
            seconds = Math.Abs(seconds);
            labelCountdown.SetTimer(seconds);
            // Registered as both sync and finish action, so the countdown is recomputed from login
            // data whenever it syncs or ends.
            labelCountdown.SetSyncAction(CheckDailyTimer);
            Debug.Log("Timer to: " + labelCountdown.myTimer);
            labelCountdown.action = new Action(() => { 
                CheckDailyTimer();
            });
        }
    }
}
