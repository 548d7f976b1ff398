/*
 * Binds a UIButton's click to the static QuitGame, which ConfigPanel's back-key handling also
 * calls. QuitGame picks an exit by context. When a world map is loaded it returns to the menu. In
 * a game scene with game logic it shows a quit-mission popup and toggles the settings panel.
 * Otherwise it shows the exit popup if that popup type is registered, or sends a lives
 * notification and calls Application.Quit. From Start, the button is always shown except on web
 * player and iPhone, where it is hidden in the main menu scene.
 */
using UnityEngine;

public class ExitButton : SimpleButton
{
    public UIButton exitButton;

    internal void DefaultFill()
    {
        if (exitButton == null)
        {
            exitButton = GetComponent<UIButton>();
        }
    }
    void Awake()
    {
        DefaultFill();
        if (exitButton == null)
        {
            Debug.LogError("No exitButton found!");
            return;
        }
        EventDelegate.Set(exitButton.onClick, QuitGame);
    }
    void SyncVisibility()
    {
        if(exitButton!=null){
        if (!Utils.IsWebPlayer()
            && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            NGUITools.SetActiveSelf(exitButton.gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(exitButton.gameObject, !The.scenesLogic.IsMainMenuScene());
        }
        }
    }
    void Start()
    {
        Sync();
    }
    public static void QuitGame()
    {
        if (WorldMapLogic.GetInstance() != null)
        {
            Debug.Log("Quitting game: LoadMenu!");
            The.scenesLogic.LoadMenu();
        }
        else if (The.scenesLogic.IsGameScene() && The.gameLogicAbstract != null)
        {
            Debug.Log("Quitting game: QuitMissionPopup!");
            QuitMissionPopup.ShowPopup(The.levelAbstract);
            ConfigPanel.instance.ToggleSecondLevel();
        }
        else
        {
            Debug.Log("Quitting game: NotifyWhenLivesFull and Quit!");
            if (!PopupManager.PopupExists(typeof(ZenmerexPopupGameExit)))
            {
                Integration.NotifyWhenLivesFull();
                Application.Quit();
            }
            else
            {
                ZenmerexPopupGameExit.ShowPopup();
            }
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}
