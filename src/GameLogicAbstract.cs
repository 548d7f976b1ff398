/*
 * Base behaviour for a level's gameplay logic. In Awake it registers itself as
 * The.gameLogicAbstract, resets integration callbacks, plays a copy of the chosen level config and
 * zeroes the counters that subclasses advance. Static Pause, Unpause and GameInProgress act on the
 * most recently registered instance and forward to the virtual PauseThis and UnpauseThis hooks.
 * Booster use is tallied by OnBoosterUsed, and Win snapshots moves and elapsed whole seconds for
 * statistics.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public abstract class GameLogicAbstract : MonoBehaviour
{
    public GUISkin skin;

    //gameplay interface
    [HideInInspector]
    public pint score;
    [HideInInspector]
    public pint MoveLimit;
    [HideInInspector]
    public pfloat TimeLimit;
    [HideInInspector]
    public pfloat passedTime;
    [HideInInspector]
    public pint moves;
    /// <summary>
    /// Static Pause and Unpause set this before calling the hooks, so an override sees the new
    /// value inside PauseThis and UnpauseThis.
    /// </summary>
    public virtual bool Paused { get; set; }
    
    internal bool gameStarted;
    /// <summary>
    /// GameInProgress reads gameStarted and gameFinished only; gameEnded is not part of that check.
    /// </summary>
    internal bool gameEnded;
    internal bool gameFinished;
    /// <summary>
    /// Ruby balance captured in Awake, before any spending in the level.
    /// </summary>
    internal int startingRubies;
    public bool cheats;
    public bool test;

    // for stats
    internal int completedInMoves;
    /// <summary>
    /// Count of uses per spell, cleared in Awake and filled by OnBoosterUsed.
    /// </summary>
    public Dictionary<SpellKind, int> usedBoosters = new Dictionary<SpellKind, int>();
    internal int completedInTime;
    internal bool dev;

    public LevelConfigAbstract DevLevel;

    #region Events

    private static Action<SpellKind> _boosterButtonCasted;
    private static Action _itemAnimationStarted;
    private static Action _itemAnimationFinished;
    private static Action<string> _handAnimationStarted;
    private static Action<string> _handAnimationFinished;
    private static Action _loseScreenShown;
    private static Action _arbitraryTilesFilled;
    private static Action _cannonFired;
    private static Action _itemAnimationFinishedTutorial;
    private static Action _levelWon;
    private static Action _levelLost;

    #endregion

    #region Gameplay interface

    public virtual void CastBooster(SpellKind spell)
    {
    }

    //static for compatibility with addictive scene
    public static void Unpause()
    {
        // Does nothing when no logic instance has registered.
        if (The.gameLogicAbstract != null)
        {
            The.gameLogicAbstract.Paused = false;
            The.gameLogicAbstract.UnpauseThis();
        }
    }

    public static bool GameInProgress()
    {
        // True only after start and before finish. A null registry entry gives false.
        return The.gameLogicAbstract != null && (The.gameLogicAbstract.gameStarted && !The.gameLogicAbstract.gameFinished);
    }

    public static void Pause()
    {
        if (The.gameLogicAbstract != null)
        {
            The.gameLogicAbstract.Paused = true;
            The.gameLogicAbstract.PauseThis();
        }
    }

    public virtual void PauseThis()
    {
    }

    public virtual void UnpauseThis()
    {
    }

    public virtual int GetLeaderboardScores()
    {
        return score.GetValue();
    }

    public abstract void Lose(LostCondition lostCondition, Action afterLoseAction = null);

    public abstract bool CanPopupsPauseGame();

    public virtual bool IsSpellNeededInLevel(SpellKind spell)
    {
        return The.spellSetup.IsSpellUnlocked(spell);
    }

    /// <summary>
    /// можно ли сейчас накастовать спелл. Требование: спелл открыт и есть в наличии
    /// </summary>
    /// <param name="spell"></param>
    /// <returns></returns>
    public virtual bool CanCastNow(SpellKind spell)
    {
        // Requires both that the spell is unlocked and that the booster count is above zero.
        return The.spellSetup.IsSpellUnlocked(spell) && GlobalLogic.GetBoosterCount(spell) > 0;
    }

    /// <summary>
    /// Нужен ли спел сейчас - нужен если он нужен в уровне
    /// </summary>
    /// <param name="spell"></param>
    /// <returns></returns>
    public virtual bool IsSpellNeededNow(SpellKind spell)
    {
        return IsSpellNeededInLevel(spell);
    }

    public virtual int LeftMoves
    {
        get
        {
            // Example: MoveLimit 30 and moves 27 gives 3. The result goes negative if moves exceed
            // the limit.
            return (int)MoveLimit - (int)moves;
        }
    }

    public virtual int TimeLeft
    {
        get
        {
            // Rounds up, so 4.2 seconds left reports 5. Overtime gives zero or negative values.
            return Mathf.CeilToInt((float)TimeLimit - (float)passedTime);
        }
    }

    public virtual void OnSpellBuy()
    {
    }

    #endregion Gameplay interface

    void OnGUI()
    {
        GUI.skin = skin;
        ServerLevels.InGameMenu();
    }

    public virtual void Awake()
    {
        // Registered before the rest of setup, making this the instance that the static pause and
        // progress helpers act on.
        The.gameLogicAbstract = this;

        GlobalSetup.CheckProjectSettings();

        startingRubies = Wealth.Get(WealthType.RUBIES);

        Utils.SetTimeScale(GlobalSetup.GetTimeScale());

        // Replaces any previously assigned handlers with no-ops, so callbacks do not reach objects
        // from an earlier scene.
        IntegrationCallbacks.OnProgressReady = () => { };
        IntegrationCallbacks.OnLoginFailed = (message) => { };
        IntegrationCallbacks.OnConnectionFailed = (msg) => { };
        IntegrationCallbacks.OnLoadFromBackup = () => { };
        IntegrationCallbacks.OnFriendsReceived = () => { };
        IntegrationCallbacks.OnPaymentSystemInit = () => { };
        IntegrationCallbacks.UpdateBoosterButton = BoosterPanel.UpdateBoosterButton;

        LevelConfig levelConfigSource;
        // Campaign, editor and random server modes play The.nextLevel. Any other kind plays
        // DevLevel with dev taken from cheats, Unity's random seed fixed at 0 and a fresh default
        // save.
        if (The.gameKind == GameKind.Campaign || The.gameKind == GameKind.Editor || The.gameKind == GameKind.RandomServerLevel)
        {
            levelConfigSource = The.nextLevel as LevelConfig;

            IntegrationCallbacks.OnRubiesChanged = () =>
            {
                GuiBase.UpdateResourceListeners(ResourceType.Ruby,
                    "IntegrationCallbacks.OnRubiesChanged - GameLogic");
            };

            IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
        }
        else
        {
            dev = cheats;
            levelConfigSource = DevLevel as LevelConfig;
            var rnd = UnityEngine.Random.seed = 0;
            IntegrationCallbacks.OnRubiesChanged = () => { };
            IntegrationCallbacks.ShowGiftsAndBonusesPopup = () => { };
            The.progress = Progress.CreateDefaultSave();
        }

        Integration.Init();
        
        // The as-cast gives null when the source is not a LevelConfig. In that case only an error
        // is logged and the move and time limits keep their previous values.
        if (levelConfigSource != null)
        {
            // The level is played from an instantiated copy, so changes during play touch the
            // copy, not the source object.
            GameObject levelConfigCopy = (GameObject)Instantiate(levelConfigSource.gameObject);
            The.levelAbstract = levelConfigCopy.GetComponent<LevelConfig>();
            The.levelAbstract.Check();
            MoveLimit = The.levelAbstract.GetMoveLimit();
            TimeLimit = The.levelAbstract.GetTimeLimit();

            StatisticCollector.SendEventHit("Levels", CampaignLevelIndex.GetLevelNumber(The.level).ToString(), "Start");
        }
        else
        {
            Debug.LogError("Original levelConfig not found!!!!!!", gameObject);
        }

        GlobalLogic.ClearTempBoosters();
        usedBoosters.Clear();

        AllLevels.InitializeLevels();

        // Counters reset after the level config is set up; pint and pfloat take plain numbers
        // through conversion.
        score = 0;
        moves = 0;
        passedTime = 0.0f;
        completedInMoves = 0;
        completedInTime = 0;
        // Keeps the screen on during play; OnDestroy restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        UnityAdManager.OnGameStart();
        Music.Play(MusicTrackKind.InGame, false);
    }

    public void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    public virtual void Win()
    {
        completedInMoves = (int)moves;
        // Floor drops the fraction, e.g. 12.7 seconds is recorded as 12.
        completedInTime = (int)Math.Floor((float)passedTime);
    }

    protected internal virtual void UnCastBooster(SpellKind booster)
    {
    }

    protected virtual void OnBoosterUsed(SpellKind booster)
    {
        StatisticCollector.SendEventHit("Booster", booster.ToString(), "Used", 1);
        ActivateBooster.CollectBoosterStat(The.level.levelParameters.indexTotal, booster.ToString(), 1,
            GlobalLogic.GetBoosterCount(booster), (int)score);

        // The first use stores 1 and later uses increment. UsedBoostersCount sums these per-spell
        // values.
        if (!usedBoosters.ContainsKey(booster))
            usedBoosters[booster] = 1;
        else
            usedBoosters[booster] = usedBoosters[booster] + 1;

        IntegrationCallbacks.UpdateBoosterButton(booster);
    }

    protected int UsedBoostersCount()
    {
        var result = 0;
        foreach (var pair in usedBoosters)
            result += pair.Value;
        return result;
    }


    /// <summary>
    /// Takes a delegate, unlike MonoBehaviour.Invoke which takes a method name. WaitForSeconds uses
    /// scaled time, so the time scale set in Awake stretches the delay. The callback is dropped if
    /// the object is destroyed or its GameObject deactivated first.
    /// </summary>
    public void Invoke(Action callback, float delay)
    {
        StartCoroutine(InvokeCoroutine(callback, delay));
    }

    IEnumerator InvokeCoroutine(Action callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}
