/*
 * Settings button that opens the settings popup on click. It stays visible only when SettingsPopup
 * or MenuSettingsPopup reports that its popup exists. Its Update also handles the back button in
 * scenes without a config panel.
 */
using UnityEngine;
/// <summary>
/// Config button opens popup
/// </summary>
public class ConfigButton : SimpleButton {
	
	/// <summary>
	/// When set, a back press in a game scene opens the quit-mission popup and toggles the config
	/// panel's second level.
	/// </summary>
	public bool noConfigPanel;

	internal void DefaultFill()
	{
	}
    
	void Awake()
	{
        DefaultFill();
	}
	
	void Start()
    {
        Sync();
    }
	
	void OnClick()
    {
        SettingsPopup.ShowPopup(null);
    }

    private void SyncVisibility()
    {
        bool visible = SettingsPopup.PopupExists();
        if (!visible)
        {
            visible = MenuSettingsPopup.PopupExists();
        }
        NGUITools.SetActiveSelf(gameObject, visible);
    }

    protected override void Sync()
    {
        SyncVisibility();
    }

    void Update()
    {
        bool backButtonPressed = Utils.BackButtonWasPressed();

        if (backButtonPressed)
        {
            if (noConfigPanel)
            {
                // Acts only when no in-game popup is open and game logic exists, so a back press
                // over an open popup does not also offer to quit.
                if (!IngamePopupGeneral.PopupsShown() && The.scenesLogic.IsGameScene() && The.gameLogicAbstract != null)
                {
                    Debug.Log("Quitting game: QuitMissionPopup!");
                    QuitMissionPopup.ShowPopup(The.levelAbstract);
                    ConfigPanel.instance.ToggleSecondLevel();
                }
            }
        }
    }
}
