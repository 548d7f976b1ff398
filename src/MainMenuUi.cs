using UnityEngine;

/// <summary>
/// The menu scene's root. On waking it sets the menu's handlers of the integration callbacks and
/// starts the integration (payment service, sign-in, online saves), as the game and popup gallery
/// scenes do in theirs; here the user agreement, where one is required, is accepted first. Once
/// signed in, the house ads' rewards for installed apps are given.
/// SetProgress shows a scene load's progress on the menu's progress bar.
/// </summary>
public class MainMenuUi : MonoBehaviour
{
	private static MainMenuUi instance;

	public UIProgressBar progressBar;

	void Awake()
	{
		instance = this;
		GuiBase.ResizeScreen();

		IntegrationCallbacks.OnProgressReady = () =>
		{
			GuiBase.UpdateAllResourceListeners();
			if (Auth.IsAuthorized())
			{
				VgHouseAdsManager.ProcessAppsInstalledReward();
			}
		};
		IntegrationCallbacks.OnLoginFailed = (message) => Debug.LogWarning("Login failed: " + message);
		IntegrationCallbacks.OnConnectionFailed = (message) => Debug.LogWarning("Connection failed: " + message);
		IntegrationCallbacks.OnLoadFromBackup = () => GuiBase.UpdateAllResourceListeners();
		IntegrationCallbacks.OnFriendsReceived = () => GuiBase.UpdateResourceListeners(ResourceType.Friends, "IntegrationCallbacks.OnFriendsReceived - MainMenu");
		IntegrationCallbacks.OnPaymentSystemInit = () => { };
		IntegrationCallbacks.SyncAllLoginButtons = LoginButtons.SyncAllLoginButtons;
		IntegrationCallbacks.OnRubiesChanged = () => GuiBase.UpdateResourceListeners(ResourceType.Ruby, "IntegrationCallbacks.OnRubiesChanged - MainMenu");
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;

		UserAgreementPopup.ShowPopup(Integration.Init);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Does nothing outside the menu or without a bar; the GuiSettings' small progress bar is
	/// put up when the menu has none of its own.
	/// </summary>
	public static void SetProgress(float progress)
	{
		if (instance == null)
		{
			return;
		}
		if (instance.progressBar == null && GuiSettings.GetInstance() != null && GuiSettings.GetInstance().smallProgressBarPrefab != null)
		{
			instance.progressBar = NGUITools.AddChild(GuiBase.GetPopupParent(), GuiSettings.GetInstance().smallProgressBarPrefab.gameObject).GetComponent<UIProgressBar>();
		}
		if (instance.progressBar != null)
		{
			instance.progressBar.value = progress;
		}
	}
}
