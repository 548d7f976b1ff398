/*
 * Shows the level-complete popup and wires its buttons. ShowPopup sets the close action,
 * optionally runs a pre-win popup first, and RealShowPopup may wait and play an ad. DoWinPopupShow
 * then picks the bonus, last-level or plain variant and calls SetLevel, whose Init fills labels,
 * stars, login, friends, leaderboard and share controls and binds Play, Next, Quit and escape.
 */
using System;
using UnityEngine;
using LitJson;

public class WinLevelPopup : IngamePopup
{
    /// <summary>
    /// Handlers receive the finished level's campaign and index, or zero values when no level is
    /// set.
    /// </summary>
    public delegate void OnButtonClick( Campaign campaign, int index );
    /// <summary>
    /// Raised by the Next button before advancing; if a handler leaves any popup shown, the next
    /// level is not loaded.
    /// </summary>
    public static event OnButtonClick OnButtonNextClick;

    /// <summary>
    /// Holds the variant shown last, which can be a subclass such as PopupBonusPassed or
    /// LastWinLevelPopup; SyncShareButton checks its type.
    /// </summary>
    static WinLevelPopup popup = null;
    internal LevelConfigAbstract currentLevel;

    public UIButton PlayButton;
    public UIButton NextButton;
    public UIButton QuitButton;

    public ShareButtons shareButtons;
    public UIButton ShareButton;
    public UIButton ShareButtonFb;
    public UIButton ShareButtonOk;
    public UIButton ShareButtonGoogle;
    public UIButton LeaderBoardsButton;
    public UI2DSprite unitTexture;
    public SidePanel sidePanel;
    public FriendsScores friendScores;
    public LoginButtons loginButton;
    public UILabel levelLabel;
    public UILabel levelLabelNumber;
    public StarsWidget starsWidget;

    protected internal override int GetMinVersion()
    {
        return 4;
    }

    /// <summary>
    /// Reports the newest optional feature wired in the prefab: share buttons give 4, friend scores
    /// 3, login buttons 2, and otherwise 0. The first match wins, so a prefab with share buttons
    /// reports 4 regardless of the rest.
    /// </summary>
    protected internal override int GetVersion()
    {
        if (shareButtons != null)
        {
            return 4;
        }

        if (friendScores != null)
        {
            return 3;
        }

        if (loginButton != null)
        {
            return 2;
        }

        return 0;
    }

    public static void ShowPopup(Action onClose = null)
    {
        if (onClose == null)
        {
            // Without an action from the caller, closing the popup quits the game.
            onClose = The.scenesLogic.QuitGame;
        }

        if (PreWinLevelPopup.PopupExists())
        {
            // The pre-win popup is shown first, and the win popup only opens from its close
            // callback.
            PreWinLevelPopup.ShowPopup(() => { RealShowPopup(onClose); });
        }
        else
        {
            RealShowPopup(onClose);
        }
    }

    /// <summary>
    /// Zenmerex offers are checked only on the ads-now path, after the timeout, and not while a
    /// difficulty selector popup exists.
    /// </summary>
    private static void RealShowPopup(Action onClose = null)
    {
        if (ZenmerexHelper.ShowAdsNow())
        {
            UIUtils.SetTimeout(() =>
            {
                if (!Auth.IsAuthorized() && ZenmerexHelper.NeedShowFullscreenAd())
                {
                    ShowAdAndPopup(onClose);
                }
                else
                {
                    ShowAdAndPopup(onClose);
                }

                if (!DifficultySelectorPopup.PopupExists())
                {
                    ZenmerexHelper.CheckZenmerexOffers();
                }
            }, 1, "WinLevelShowAdsNow", true, false);
        }
        else
        {
            ShowAdAndPopup(onClose);
        }
    }

    static void ShowUnityAd(Action onComplete)
    {
        if (ZenmerexHelper.ShowAdsNow())
        {
            // The ad result is ignored, so onComplete runs whether or not the ad played.
            UnityAdManager.ShowAdWhenReady(VideoAdsPlace.WinLevelAuto, (sucess) =>
            {
                onComplete();
            });
        }
        else
        {
            onComplete();
        }
    }

    static void ShowAdAndPopup(Action onClose)
    {
        ShowUnityAd(() =>
        {
            DoWinPopupShow(onClose);
        });
    }

    static void DoWinPopupShow(Action onClose)
    {
        LevelConfigAbstract currentLevel = The.levelAbstract;

        // Variants are checked in order. The bonus popup needs a bonus level, its prefab and a
        // first completion. The last-level popup needs this level's total index to equal the
        // highest normal level index, for example finishing level 120 of 120, and its prefab.
        // Otherwise the plain popup is used.
        if ( currentLevel.levelParameters.levelType == LevelType.BonusLevel && 
             PopupManager.PopupExists(typeof(PopupBonusPassed)) &&
             currentLevel.firstCompletion )
        {
            // The static field is typed WinLevelPopup, so both special variants are subtypes that
            // share the setup below.
            popup = PrefabLibrary.GetPreloadedPopup(typeof(PopupBonusPassed)) as PopupBonusPassed;
            if ( SoundFxManager.instance.bonusReceived != null )
            {
                SoundUtils.PlaySound( SoundFxManager.instance.bonusReceived, 1f );
            }
        }
        else if (ProgressLogic.GetMaxLevelIndex(LevelType.Normal) == currentLevel.levelParameters.indexTotal &&
                 PopupManager.PopupExists(typeof(LastWinLevelPopup)))
        {
            popup = PrefabLibrary.GetPreloadedPopup(typeof(LastWinLevelPopup)) as LastWinLevelPopup;
        }
        else
        {
            popup = PrefabLibrary.GetPreloadedPopup(typeof(WinLevelPopup)) as WinLevelPopup;
        }

        popup.onClose = onClose;
        // SetLevel runs before StartAnimation so that labels and handlers are in place when the
        // popup appears; any open pause popup is closed first.
        popup.SetLevel(currentLevel);
        popup.CheckPausePopups();
        popup.StartAnimation();

        SpecialSaleManager.Trigger(SpecialSaleZone.WIN);

        ZenmerexHelper.ShowBanner();
    }

    void CheckPausePopups()
    {
        LevelPausePopup.CloseInstance();
    }

    void SyncLoginPanel()
    {
        if (LeaderBoardsButton != null)
        {
            // The leaderboard button is shown and bound only when leaderboards are enabled.
            if (Integration.EnabledLeaderboards())
            {
                NGUITools.SetActiveSelf(LeaderBoardsButton.gameObject, true);
                EventDelegate.Set(LeaderBoardsButton.onClick, OpenLeaderboards);
            }
            else
            {
                NGUITools.SetActiveSelf(LeaderBoardsButton.gameObject, false);
            }
        }

        if (loginButton != null && friendScores != null)
        {
            // Login takes priority: if the player can log in, the login button replaces friend
            // scores. Friend scores show only when logging in is not possible and friends are
            // supported.
            if ( Auth.CanLogin() )
            {
                NGUITools.SetActiveSelf( friendScores.gameObject, false );
                NGUITools.SetActiveSelf( loginButton.gameObject, true );
            }
            else if ( Friends.IsFriendsSupported() )
            {
                NGUITools.SetActiveSelf( friendScores.gameObject, true );
                NGUITools.SetActiveSelf( loginButton.gameObject, false );
                friendScores.SetLevelConfig( currentLevel );
            }
            else
            {
                NGUITools.SetActiveSelf( friendScores.gameObject, false );
                NGUITools.SetActiveSelf( loginButton.gameObject, false );
                Debug.Log("Friends are not supported, dont know what to show?");
            }
        }

        SyncSidePanelVisibility();

        SyncShareButton();
    }

    void SyncSidePanelVisibility()
    {
        if ( sidePanel != null )
        {
            // Follows the same cases as SyncLoginPanel: the panel is visible when the login button
            // or friend scores are shown, or when the leaderboard button is shown.
            bool sidePanelVisible = false;

            if ( loginButton != null && friendScores != null )
            {
                if ( Auth.CanLogin() )
                {
                    sidePanelVisible = true;
                }
                else if ( Friends.IsFriendsSupported() )
                {
                    sidePanelVisible = true;
                }
            }
            if ( LeaderBoardsButton != null && Integration.EnabledLeaderboards())
            {
                sidePanelVisible = true;
            }
            sidePanel.SetVisible(sidePanelVisible);
        }
    }

    public void SetLevel(LevelConfigAbstract levelConfig)
    {
        currentLevel = levelConfig;
        Init();

        if (unitTexture != null && currentLevel != null)
        {
            // The unit picture follows the level's race; a race with no monster kind gives
            // MonsterKind.None.
            MonsterKind mKind = Races.RaceMonster(currentLevel.GetRace());
            SetUnitTexture(unitTexture, mKind);
        }
    }

    public void SetUnitTexture( UI2DSprite unitTexture, MonsterKind unitMonsterKind )
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        TweenPosition tp = unitTexture.GetComponent<TweenPosition>();
        if ( tp != null )
        {
            // Rewinds the tween to its start before replaying it, so the slide-in repeats each
            // time the popup is reused.
            tp.tweenFactor = 0;
            tp.PlayForward();
            tp.enabled = true;
        }
    }

    private void Init()
    {
        // Sync runs once here and the login callback repeats it, so the panels update after a
        // login without reopening the popup.
        SyncLoginPanel();

        if (loginButton != null)
        {
            loginButton.callback = SyncLoginPanel;
            loginButton.SetLevelConfig(currentLevel);
        }
        else
        {
            Debug.LogWarning("LoginButtons not found for this popup!");
        }

        StatisticCollector.SendEventHit("Levels", currentLevel.levelParameters.indexTotal.ToString(), "Completed");

        if (levelLabel != null)
        {
            if (currentLevel.levelParameters.levelType == LevelType.BonusLevel)
            {
                levelLabel.text = Localization.Get("PopupBonusLevelTitle");
            }
            else
            {
                levelLabel.text = string.Format(Localization.Get("LevelCompleted"), currentLevel.levelParameters.indexTotal);
            }
        }
        if (levelLabelNumber != null)
        {
            levelLabelNumber.text = currentLevel.levelParameters.indexTotal.ToString();
        }

        if ( starsWidget != null )
        {
            starsWidget.SetLevelConfig(currentLevel, (int)The.gameLogicAbstract.score);
        }

        // With auto-share on, the win is shared immediately with the level's stars.
        if ( global::Share.AutoShare() )
        {
            global::Share.ShareWin( ProgressLogic.GetStars( currentLevel ) );
        }

        EventDelegate.Set(PlayButton.onClick, () =>
        { 
            // Cancel runs before the scene action in every button handler, so the popup is
            // dismissed first.
            Cancel();
            The.scenesLogic.Replay();
        });

        // With no level, Next falls to the default branch, because MainMenu is not WorldMap.
        var actionAfterLevelKind = ((currentLevel == null) ? ActionAfterLevelKind.MainMenu : currentLevel.levelParameters.actionAfterLevelKind);
        switch (actionAfterLevelKind)
        {
            case ActionAfterLevelKind.WorldMap:
                {
                    if (NextButton != null)
                    {
                        EventDelegate.Set(NextButton.onClick, () =>
                        {
                            Cancel();
                            The.scenesLogic.LoadWorldMapSceneOrMenu();
                        });
                    }
                }
                break;
            default:
                {
                    if (NextButton != null)
                    {
                        EventDelegate.Set(NextButton.onClick, () =>
                        {
                            Cancel();
                            if (WinLevelPopup.OnButtonNextClick != null) { WinLevelPopup.OnButtonNextClick(currentLevel == null ? 0 : currentLevel.levelParameters.campaign, currentLevel == null ? 0 : currentLevel.levelParameters.index); }
                            
                            // Handlers of OnButtonNextClick may open their own popup, and the next
                            // level loads only when no popup is shown after the event.
                            if (!IngamePopupGeneral.PopupsShown())
                            {
                                The.scenesLogic.NextLevel();
                            }
                        });
                    }
                }
            break;
        }

        EventDelegate.Set(QuitButton.onClick, QuitAction);
        QuitButton.enabled = true;
        SetOnEscapeAction(QuitAction);
    }

    void QuitAction()
    {
        Cancel();
        The.scenesLogic.QuitGame();
    }

    void SyncShareButton()
    {
        if (shareButtons != null)
        {
            // Existing share buttons are resynced with Share as their action. Otherwise they are
            // generated once from the four share UIButtons and kept, except when the last shown
            // variant is LastWinLevelPopup.
            shareButtons.SyncShareButton(this.Share);
        }
        else
        {
            if (!(popup is LastWinLevelPopup))
            {
                shareButtons = ShareButtons.Generate
                    (
                        this.gameObject,
                        ShareButton,
                        this.Share,
                        ShareButtonFb,
                        ShareButtonOk,
                        ShareButtonGoogle
                    );
            }
        }
    }

    protected override void AfterStartAnimation()
    {
        if (starsWidget != null)
        {
            starsWidget.StartAnimation();
        }
    }

    void OpenLeaderboards()
    {
        Integration.ShowLeaderboard(currentLevel.levelParameters.campaign, currentLevel.levelParameters.index);
        // Opening the leaderboard for this level also runs the offer check.
        ZenmerexHelper.CheckZenmerexOffers();
    }

    void Share()
    {
        // Manual sharing uses Normal difficulty and then runs the offer check.
        global::Share.ShareWin(ProgressLogic.GetStars(currentLevel), DifficultyLevel.Normal, false);
        ZenmerexHelper.CheckZenmerexOffers();
    }
}
