/*
 * Shows the level-failed popup, sometimes after a delayed fullscreen ad, or moves straight on when
 * no such popup is registered. ShowPopup chooses the ad path from the ads and authorization
 * checks. Each branch ends either in RealShowPopup or in onClose, and falls back to replaying the
 * scene when onClose is null. RealShowPopup fills the preloaded instance. The lose condition must
 * be set before SetLevel, because SetLevel calls Init, which reads it for the failed-mission text.
 * Init also counts failures per level in PlayerPrefs and wires the buttons.
 */
using UnityEngine;

public class LoseLevelPopup : IngamePopup
{
    /// <summary>
    /// Set by SetLevel; Init reads it for the level labels and the failed-target text.
    /// </summary>
    internal LevelConfigAbstract currentLevel;
    public UIButton PlayButton;
    public UIButton ToMapButton;
    public UIButton CrossToMapButton;
    public UI2DSprite unitTexture;
    public UILabel levelLabel;
    public UILabel levelLabelNumber;
    public UILabel failedMissionLabel;
    /// <summary>
    /// Stored by SetLoseCondition and read only in Init, so it must be assigned before SetLevel
    /// runs.
    /// </summary>
    private LostCondition lostCondition;

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof (LoseLevelPopup));
    }

    public static void ShowPopup(LostCondition lostCondition, System.Action onClose = null)
    {
        Debug.Log("Should be called only from LiveLostPopup:" + lostCondition);
        if (PopupExists())
        {
            // With ads active, the popup waits on the timer below so a fullscreen ad can come
            // first.
            if (ZenmerexHelper.ShowAdsNow())
            {
                UIUtils.SetTimeout(() =>
                {
                    // Only unauthorized players who are due a fullscreen ad see it; in the editor
                    // the ad is skipped and the popup opens at once.
                    if (!Auth.IsAuthorized() && ZenmerexHelper.NeedShowFullscreenAd())
                    {
                        if (Application.isEditor)
                        {
                            RealShowPopup(lostCondition, onClose);
                        }
                        else {
                            ZenmerexHelper.ShowFullscreenAd(3, () =>
                            {
                                RealShowPopup(lostCondition, onClose);
                            });
                        }

                    }
                    else
                    {
                        RealShowPopup(lostCondition, onClose);
                    }


                }, 1, "LoseLevelShowFullscreenAd");
            }
            else {
                RealShowPopup(lostCondition, onClose);
            }
        }
        else
        {
            Debug.Log("LoseLevelPopup - No exists. Condition: " + lostCondition);
            
            // With no popup to show, the video ad takes its place, and the callback carries on
            // with onClose or a replay whatever the ad's result.
            if (ZenmerexHelper.ShowAdsNow())
            {
                UnityAdManager.ShowAdWhenReady(VideoAdsPlace.LoseLevelAuto, success =>
                { //In any case we continue
                    if (onClose != null)
                    {
                        onClose();
                    }
                    else
                    {
                        Debug.LogError("No action for losePopup!");
                        The.scenesLogic.Replay();
                    }
                });
            }
            else {
                // Without the video ad, unauthorized players due a fullscreen ad still see one
                // before the game continues.
                if (!Auth.IsAuthorized() && ZenmerexHelper.NeedShowFullscreenAd()) {
                    ZenmerexHelper.ShowFullscreenAd(3, () =>
                        {
                            if (onClose != null)
                            {
                                onClose();
                            }
                            else
                            {
                                Debug.LogError("No action for losePopup!");
                                The.scenesLogic.Replay();
                            }
                        });
                }
                else if (onClose != null)
                {
                    onClose();
                }
                else
                {
                    Debug.LogError("No action for losePopup!");
                    The.scenesLogic.Replay();
                }
            }
        }
    }

    private static void RealShowPopup(LostCondition lostCondition, System.Action onClose) {
        Debug.Log("LoseLevelPopup.ShowPopup:" + lostCondition);
        LoseLevelPopup instance = PrefabLibrary.GetPreloadedPopup(typeof(LoseLevelPopup)) as LoseLevelPopup;
        
        instance.onClose = onClose;
        instance.SetLoseCondition(lostCondition);
        // Closes an open level pause popup so it is not left behind this one.
        instance.CheckPausePopups();

        // Uses the globally current level, not a passed-in one, so the popup always reflects the
        // level just played.
        instance.SetLevel(The.levelAbstract);
        instance.StartAnimation();

        SpecialSaleManager.Trigger (SpecialSaleZone.LOSE);
        // The video ad is requested after the popup is set up, and its result is ignored.
        if(ZenmerexHelper.ShowAdsNow())
            UnityAdManager.ShowAdWhenReady(VideoAdsPlace.LoseLevelAuto, success =>{});
    }

    void CheckPausePopups() {
        LevelPausePopup.CloseInstance();
    }
	
	public void SetLevel(LevelConfigAbstract levelConfig) {
		currentLevel = levelConfig;
        Init();
		
		if (unitTexture != null && currentLevel != null)
		{
			MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}
    /// <summary>
    /// Sets the race's small versus image and restarts the optional slide tween.
    /// </summary>
    public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind) {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);

        TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
        if (tween != null)
        {
            // Resetting tweenFactor to 0 before PlayForward replays the slide from its start each
            // time the popup opens.
            tween.tweenFactor = 0;
            tween.PlayForward();
            tween.enabled = true;
        }
    }

    void Init() {
        // The failure counter is keyed by the global level's indexTotal, while the labels below
        // use currentLevel.
        int failedLevelId = The.levelAbstract.levelParameters.indexTotal;
        // For indexTotal 12 the key is "level12failed"; GetInt returns 0 when the key is missing,
        // so the first failure stores 1.
        PlayerPrefs.SetInt("level" + failedLevelId + "failed", PlayerPrefs.GetInt("level" + failedLevelId + "failed") + 1);

        if (levelLabel != null) {
            levelLabel.text = string.Format(Localization.Get("LevelFailed"), currentLevel.levelParameters.indexTotal);
        }
        if (levelLabelNumber != null)
        {
            levelLabelNumber.text = currentLevel.levelParameters.indexTotal.ToString();
        }
        if (failedMissionLabel != null) {
            failedMissionLabel.text = currentLevel.GetLostTargetText(lostCondition);
        }
        // ToMapButton is optional, but PlayButton is used without a null check and must be
        // assigned.
        if (ToMapButton != null) {
            EventDelegate.Set(ToMapButton.onClick, QuitGame);
        }

        EventDelegate.Set(PlayButton.onClick, Replay);
    }

    void QuitGame() {
        // Cancel runs before the scene call so the popup is dismissed before the scene changes.
        Cancel();
        The.scenesLogic.QuitGame();
    }

    void Replay() {
        Cancel();
        The.scenesLogic.Replay();
    }

    protected override void AfterStartAnimation()
    {

    }

    public void SetLoseCondition(LostCondition newlostCondition)
    {
        lostCondition = newlostCondition;
    }
}
