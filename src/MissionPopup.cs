/*
 * Shows the level's goal before play: title, level number, short target text, stars and the race's
 * unit image. It then closes itself on a timer. ShowPopup does nothing while a win, lose or
 * life-lost popup is open. When no mission popup is registered, it runs onClose right away so the
 * caller still continues. SetLevel stores the level and runs Init, which fills the win-condition
 * panel and texts and starts the auto-close timer from SetText.
 */
using UnityEngine;
using System;

public class MissionPopup : IngamePopup
{
    [Tooltip("Label for level description")]
    public UILabel text;

    [Tooltip("Will show \"level\" and number")]
    public UILabel levelName;
    
    [Tooltip("levelName will show only level number")]
    public UILabel LevelNumber;

    [Tooltip("Will show only localised \"level\" text")]
    public UILabel LevelText;

    public UI2DSprite unitTexture;
    public StarsWidget starsWidget;
    public WinConditionPanel winConditionPanel;
    public GameObject noWinConditionPanel;

    LevelConfigAbstract currentLevel;

    /// <summary>
    /// Delay handed to UIUtils.SetTimeout before auto-closing; bot runs lower it to 800.
    /// </summary>
    public int closeTimeout = 3000;

    protected internal override bool AutofocusSetFromCode()
    {
        return true;
    }

    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof (MissionPopup));
    }

    /// <summary>
    /// Scans the open popups by exact type, so subclasses of these three types are not matched.
    /// </summary>
    public static bool WinLosePopupsShown() {
        foreach (var item in popups)
        {
            if (item.GetType() == typeof(WinLevelPopup))
            {
                return true;
            }
            if (item.GetType() == typeof(LoseLevelPopup))
            {
                return true;
            }
            if (item.GetType() == typeof(LiveLostPopup))
            {
                return true;
            }
        }
        return false;
    }

    public static void ShowPopup(LevelConfigAbstract level, System.Action onClose = null)
    {
        if (!WinLosePopupsShown())
        {
            if (PopupExists())
            {
                MissionPopup instance = PrefabLibrary.GetPreloadedPopup(typeof(MissionPopup)) as MissionPopup;
                instance.SetLevel(level);
                instance.onClose = onClose;
                instance.StartAnimation();
            }
            else {
                // Without a registered popup, the close action still runs, so the caller's flow
                // goes on.
                if (onClose != null)
                {
                    onClose();
                }
            }
        }
        else {
            Debug.LogWarning("Mission popup not shown - already won/lost");
        }
    }

    public void SetText(string getShortTargetText)
    {
        if (levelName != null)
        {
            // Bonus levels get a fixed title instead of the numbered level name.
            if (currentLevel.levelParameters.levelType == LevelType.BonusLevel)
            {
                levelName.text = Localization.Get("PopupBonusLevelTitle"); 
            }
            else
            {
                levelName.text = string.Format(Localization.Get("LevelName"), currentLevel.levelParameters.indexTotal);
            }
        }
        if (LevelText != null) {
            // Gets localized text SKIPS numbers and leaves only 'localized' level text
            LevelText.text = Localization.Get("LevelName").Split('{')[0];
        }
        if (LevelNumber != null) {
            LevelNumber.text = currentLevel.levelParameters.indexTotal.ToString();
        }
        if(text != null) {
            text.text = getShortTargetText;
        }
        if (GlobalSetup.bot)
        {
            closeTimeout = 800;
        }
        // Every SetText call starts a new timer under the same key.
        UIUtils.SetTimeout(StartClose, closeTimeout, "MissionPopupAutoClose");
    }

    private void StartClose()
    {
        // A destroyed Unity object compares equal to null, so the timer does nothing after the
        // popup is gone or while it is hiding.
        if (this != null && !IsPopupNotShownOrInHidingProcess())
        {
            Close();
        }
    }

    public void SetLevel(LevelConfigAbstract level) {
        currentLevel = level;
        Init();
    }

    void Init() {
        if (WinConditionPanel.WinConditionPanelExists(winConditionPanel, noWinConditionPanel))
        {
            winConditionPanel.SetCurrentLevel(currentLevel);
            winConditionPanel.SetCloseAction(() => Close());
        }
        // SetText runs before the stars check, so texts and the close timer are set even without a
        // stars widget.
        SetText(currentLevel.GetShortTargetText());

        if (starsWidget == null)
        {
            // Without a stars widget, Init stops here, so the unit image is skipped as well.
            return;
        }
        // The current score is cast to int for the star display.
        starsWidget.SetLevelConfig(currentLevel, (int)The.gameLogicAbstract.score, false);
        if (unitTexture != null)
        {
            MonsterKind unitMonsterKind = Races.RaceMonster(currentLevel.GetRace());
            SetUnitTexture(unitTexture, unitMonsterKind);
        }
    }

    protected override void AfterStartAnimation() {
        if (winConditionPanel != null)
        {
            // Starts the win-condition panel's own animation after the popup has finished
            // appearing.
            winConditionPanel.StartAnimation();
        }
    }

    public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);

        TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
        if (tween != null)
        {
            // Rewinding to 0 before PlayForward replays the slide from the start each time.
            tween.tweenFactor = 0;
            tween.PlayForward();
            tween.enabled = true;
        }
    }
}
