/*
 * Routes the game between scenes: menu, world map, level, editor and intro comix. The shared state
 * is The.nextLevel and The.gameKind. The LoadLevel variants set these before LoadGame picks the
 * scene, and gameKind then decides what Replay, NextLevel, PrevLevel and QuitGame do. Most scene
 * switches go through PreloadScreen.Load. LoadScene instead runs its own coroutine, guarded by a
 * static flag so that only one such load runs at a time. Helpers compare the active scene's build
 * index or path with the Scenes enum or a path string.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class ScenesLogic
{
    /// <summary>
    /// Static, so the guard holds across instances; it is true from the start of LoadSceneCoroutine
    /// until the scene reaches its ready point or fails to start.
    /// </summary>
    private static bool loading;
    private Campaign currentWorldmapCampaign;
    /// <summary>
    /// Holds LoadGame while a level's intro scene is loading; it is public so it can be invoked
    /// from outside, and LoadGame clears it when it runs.
    /// </summary>
    public Action afterComixAction;

    public void LoadLevel(LevelConfigAbstract levelToLoad)
    {
        // A level without an intro scene loads directly; otherwise the intro comix is loaded first
        // and the level start is deferred.
        if (string.IsNullOrEmpty(levelToLoad.levelParameters.IntroScene))
        {
            The.nextLevel = levelToLoad;

            LoadGame();
        }
        else
        {
            LoadLevelWithComix(levelToLoad);
        }
    }

    public void LoadLevelWithComix(LevelConfigAbstract levelToLoad)
    {
        The.nextLevel = levelToLoad;

        afterComixAction = LoadGame;

        PreloadScreen.Load(levelToLoad.levelParameters.IntroScene, null, MainMenuUi.SetProgress);
    }

    public void LoadEditorLevel(LevelConfigAbstract levelToLoad)
    {
        The.nextLevel = levelToLoad;
        The.gameKind = GameKind.Editor;
        // Replaces saved progress with a fresh default save, so this run starts from default
        // progress rather than from the player's campaign save.
        The.progress = The.setup.CreateDefaultSave();
        LoadGame();
    }

    public void LoadRandomServerLevel(LevelConfigAbstract levelToLoad)
    {
        The.nextLevel = levelToLoad;
        The.gameKind = GameKind.RandomServerLevel;
        The.progress = The.setup.CreateDefaultSave();
        LoadGame();
    }

    public void SetCampaignGameType()
    {
        The.gameKind = GameKind.Campaign;
        // Drops the in-memory progress and reinitializes online saves before returning to the
        // menu.
        The.progress = null;
        OnlineSaves.Reinit();
        LoadMenu();
    }

    public void LoadMenu()
    {
        PreloadScreen.Load((int) Scenes.Menu, null, MainMenuUi.SetProgress);
    }

    public void LoadStarring()
    {
        PreloadScreen.Load(The.config.starringScene, null, MainMenuUi.SetProgress);
    }

    private void LoadGame()
    {
        afterComixAction = null;
        // A non-negative value loads the scene by build index; a negative one means the level
        // names its scene by string.
        var levelScene = The.nextLevel.GetScene();
        if (levelScene >= 0)
        {
            PreloadScreen.Load(levelScene, null, MainMenuUi.SetProgress);
        }
        else
        {
            PreloadScreen.Load(The.nextLevel.GetSceneString(), null, MainMenuUi.SetProgress);
        }
    }

    public void LoadEditor()
    {
        LoadScene(MainMenuUi.SetProgress, GetEditorScene());
    }

    public void LoadWorldMapScene()
    {
        var campaign = ProgressLogic.GetMaxUnlockedCampaign();
        LoadWorldMapScene(campaign);
    }

    public Campaign GetCurrentWorldmapCampaign()
    {
        // When no world map was loaded through LoadWorldMapScene, falls back to the highest
        // unlocked campaign and caches it.
        if (currentWorldmapCampaign == Campaign.None)
        {
            Debug.LogWarning("currentWorldmapCampaign not found!");

            currentWorldmapCampaign = ProgressLogic.GetMaxUnlockedCampaign();
        }

        return currentWorldmapCampaign;
    }

    public void LoadWorldMapScene(Campaign campaign)
    {
        currentWorldmapCampaign = campaign;

        var scene = GlobalLogic.GetWorldMapScene(campaign);

        Debug.Log("Loading worldmap for campaign:" + campaign + ". Scene: " + scene);

        PreloadScreen.Load(scene, null, MainMenuUi.SetProgress);
    }

    #region Scene Loading

    public void LoadScene(Action<float> setProgress, string sceneName = null, int sceneIndex = -1)
    {
        // Progress is reset to 0 even when the request is refused because another load is already
        // running.
        setProgress.Invoke(0);
        if (!loading)
        {
            Integration.StartCoroutine(LoadSceneCoroutine(setProgress, sceneName, sceneIndex));
        }
        else
        {
            Debug.LogError("Already loading level " + sceneIndex);
        }
    }

    private IEnumerator LoadSceneCoroutine(Action<float> setProgress, string scene = null, int sceneIndex = -1)
    {
        loading = true;
        var streaming = false;

        Debug.Log("Application.CanStreamedLevelBeLoaded(scene) = " +
                  Application.CanStreamedLevelBeLoaded(scene));

        AsyncOperation async = null;
        if (scene != null)
        {
            async = SceneManager.LoadSceneAsync(scene);
        }
        else
        {
            async = SceneManager.LoadSceneAsync(sceneIndex);
        }

        if (async == null)
        {
            loading = false;
            yield break;
        }

        // With activation held back, Unity stops progress at 0.9 until allowSceneActivation is
        // set, so the loop below reports progress up to that point.
        async.allowSceneActivation = false;

        while (async.progress < 0.9f)
        {
            var normalizedProgress = async.progress;
            if (streaming)
            {
                normalizedProgress = Mathf.Lerp(0.75f, 1f, normalizedProgress);
            }

            setProgress.Invoke(normalizedProgress);

            yield return null;
        }

        // The guard is released once loading reaches 0.9, before the scene is activated.
        loading = false;
        Debug.Log(">>> Enable scene");

        async.allowSceneActivation = true;

        // Pause is reset just as the new scene is allowed to activate.
        GlobalLogic.ResetPause();

        yield return async;
    }

    #endregion

    public void QuitGame()
    {
        // The editor kind returns to the editor, and a random server level goes back to the
        // campaign through the menu. Dev shows a lost-level popup with restart and world-map
        // choices. Any other kind opens the world map popup unless the main menu is already
        // active.
        switch (The.gameKind)
        {
            case GameKind.Editor:
                LoadEditor();
                break;
            case GameKind.RandomServerLevel:
                SetCampaignGameType();
                break;
            case GameKind.Dev:
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.LifeBroken, IconSize.Normal),
                    "Level LOST",
                    "Level Lost! (Popup shown only for DEV mode) ",
                    "Restart", The.scenesLogic.Replay,
                    "World map",
                    delegate
                    {
                        // Without a current level the world map popup opens with no campaign;
                        // otherwise it opens on that level's campaign.
                        if (The.levelAbstract == null)
                        {
                            WorldMapPopup.ShowPopup(The.scenesLogic.LoadMenu);
                        }
                        else
                        {
                            WorldMapPopup.ShowPopup(The.levelAbstract.levelParameters.campaign,
                                The.scenesLogic.LoadMenu);
                        }
                    });
                break;
            default:
                if (SceneManager.GetActiveScene().buildIndex != (int) Scenes.Menu)
                {
                    if (The.levelAbstract == null)
                    {
                        WorldMapPopup.ShowPopup(The.scenesLogic.LoadMenu);
                    }
                    else
                    {
                        WorldMapPopup.ShowPopup(The.levelAbstract.levelParameters.campaign, The.scenesLogic.LoadMenu);
                    }
                }
                else
                {
                    Debug.LogWarning("Quitting from main menu!?");
                }

                break;
        }
    }

    public void LoadMapOrGame()
    {
        // Starts the next unlocked level directly when ProgressLogic allows skipping the map and a
        // level exists; otherwise the highest campaign is started.
        var levelCfg = ProgressLogic.GetNextUnlockedLevel();

        if (ProgressLogic.CanSkipMap(levelCfg) && levelCfg != null)
        {
            DifficultySelectorPopup.StartLevel(levelCfg);
        }
        else
        {
            ProgressLogic.StartMaxCampaign();
        }
    }

    public void LoadWorldMapSceneOrMenu()
    {
        // If a world map popup already exists, this goes to the menu; otherwise it opens the popup
        // and loads the world map for the highest unlocked campaign.
        if (WorldMapPopup.PopupExists())
        {
            LoadMenu();
        }
        else
        {
            WorldMapPopup.ShowPopup(null);

            LoadWorldMapScene();
        }
    }

    public void Replay()
    {
        bool autostart = true;
        // Editor and random server levels reload The.nextLevel. Other kinds reopen the difficulty
        // selector for the current level with autostart on, and Dev prefers the game logic's
        // DevLevel.
        switch (The.gameKind)
        {
            case GameKind.Editor:
            case GameKind.RandomServerLevel:
                LoadLevel(The.nextLevel);
                break;
            case GameKind.Dev:
                var devLevel = The.gameLogicAbstract.DevLevel;
                if (devLevel == null)
                {
                    Debug.LogError("DevLevel is null - using The.Level instead!");
                    devLevel = The.levelAbstract;
                }

                GuiBase.TryShowDifficultySelectorPopup(
                    CampaignLevelIndex.ConvertLevelConfig(devLevel),
                    autostart);
                break;
            default:
                GuiBase.TryShowDifficultySelectorPopup(
                    CampaignLevelIndex.ConvertLevelConfig(The.levelAbstract),
                    autostart);
                break;
        }
    }

    public void NextLevel()
    {
        bool autostart = true;
        switch (The.gameKind)
        {
            case GameKind.Editor:
                LoadEditor();
                break;
            case GameKind.RandomServerLevel:
                // Random server levels have no order, so both next and previous fetch another
                // random level with the same checked state.
                ServerLevels.PlayRandomLevel(ServerLevels.currentLevelIsChecked);
                break;
            default:
                var nextlevel = CampaignLevelIndex.GetNextLevelConfig(The.levelAbstract);

                // When no next level config comes back, the world map for the highest unlocked
                // campaign is loaded instead.
                if (nextlevel != null)
                {
                    GuiBase.TryShowDifficultySelectorPopup(nextlevel, autostart);
                }
                else
                {
                    Debug.LogWarning("NULL campaignLevelIndex @ ScenesLogic.NextLevel()");
                    LoadWorldMapScene();
                }

                break;
        }
    }

    public void PrevLevel()
    {
        bool autostart = true;
        switch (The.gameKind)
        {
            case GameKind.Editor:
                LoadEditor();
                break;
            case GameKind.RandomServerLevel:
                ServerLevels.PlayRandomLevel(ServerLevels.currentLevelIsChecked);
                break;
            default:
                var prevlevel = CampaignLevelIndex.GetPrevLevelConfig(The.levelAbstract);

                if (prevlevel != null)
                {
                    GuiBase.TryShowDifficultySelectorPopup(prevlevel, autostart);
                }
                else
                {
                    Debug.LogWarning("NULL campaignLevelIndex @ ScenesLogic.PrevLevel()");
                    LoadWorldMapScene();
                }

                break;
        }
    }

    public void LoadUnCheckedLevelButton()
    {
        // Unchecked levels are played only after the player confirms the warning popup.
        ConfirmPopup.ShowPopup(Localization.Get("CheckLevelWarning"),
            Localization.Get("CheckLevelWarningButton"),
            delegate { ServerLevels.PlayRandomLevel(false); }, null);
    }

    public void LoadCheckedLevelButton()
    {
        ServerLevels.PlayRandomLevel(true);
    }

    public void LoadEditorButton()
    {
        LoadEditor();
    }

    public void LoadIncompletedLevel()
    {
        var nextlevel = ProgressLogic.GetMinIncompleteUnlockedLevelAndCampaign();

        Debug.LogError("Should be last incompleted level with les than 3 stars:");
        Debug.Log(nextlevel);

        GuiBase.TryShowDifficultySelectorPopup(nextlevel, false);
    }

    public void LoadNextUnlockedLevel()
    {
        // Once the game is completed, the lowest unlocked level that is still incomplete is
        // offered, or the completed-game popup when none is left. Before that, the highest
        // unlocked level is offered. The selector does not autostart in either case.
        if (ProgressLogic.IsGameCompleted())
        {
            var level = ProgressLogic.GetMinIncompleteUnlockedLevelAndCampaign();
            if (level != null)
            {
                GuiBase.TryShowDifficultySelectorPopup(level, false);
            }
            else
            {
                CompletedGamePopup.ShowPopup();
            }
        }
        else
        {
            var level = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
            GuiBase.TryShowDifficultySelectorPopup(level, false);
        }
    }

    #region Helpers

    public bool CanLoadEditor()
    {
        // True only when the configured editor scene is in the build and can be loaded.
        return Application.CanStreamedLevelBeLoaded(GetEditorScene());
    }

    public string GetEditorScene()
    {
        return The.config.editorScene;
    }

    public bool IsSceneLoaded(Scenes scene)
    {
        return SceneManager.GetActiveScene().buildIndex == (int) scene;
    }

    public bool IsSceneLoaded(string scene)
    {
        // Compares against the scene's asset path, so a bare scene name will not match.
        return SceneManager.GetActiveScene().path == scene;
    }

    public bool IsGameScene()
    {
        return IsSceneLoaded(Scenes.Game);
    }

    public virtual bool IsWorldMapScene()
    {
        return IsSceneLoaded(Scenes.WorldMap);
    }

    public bool IsMainMenuScene()
    {
        return IsSceneLoaded(Scenes.Menu);
    }

    #endregion
}
