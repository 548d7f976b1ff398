/*
 * Builds a test screen with one button per popup type that opens that popup, plus one button per
 * popup manager that picks which manager supplies the popups. Awake fakes the session (cheats,
 * fake friends and purchases, a fresh login token), hooks the integration callbacks before
 * initializing integration, picks game logic and a level, and fills the actions map. It then
 * clones the template button for each map entry, loads or creates a save and applies the first
 * manager. SetPopupManager, run at startup and from each manager button, enables and labels every
 * popup button by whether that manager has the popup. Update drags the panel with the mouse while
 * no popup is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupsTest : MonoBehaviour {

	public GameObject right;
	/// <summary>
	/// Template cloned for every button; it must have a UILabel child plus children named "Version"
	/// and "NoAutoFocus", which SetPopupManager looks up.
	/// </summary>
	public UIButton button;
	/// <summary>
	/// When false, SetPopupManager still runs ManualAwake but leaves every popup button's enabled
	/// state and labels untouched.
	/// </summary>
	public bool loadPopups = true;
	public LevelConfigAbstract devLevel;
	public UITable table;
	public bool loadLevels;
	/// <summary>
	/// Must hold at least one entry, because Awake ends by applying element 0; null entries get no
	/// button.
	/// </summary>
	public List<PopupManager> popupManagers;

	/// <summary>
	/// Target position that Update eases the transform toward; starts at the object's own position.
	/// </summary>
	private Vector3 position;
 
	/// <summary>
	/// Keyed by popup type: the key is the button label and also the type SetPopupManager asks the
	/// manager for. Dictionary.Add throws on a duplicate key, so each type can be listed once.
	/// </summary>
	private Dictionary<Type, System.Action> actions;
	private Dictionary<Type, UIButton> buttonsByPopupType;

	private void Awake() {
		position = transform.position;
		GuiBase.ResizeScreen();

		GlobalSetup.cheats = true;
		The.setup.fakeFriendsForced = true;
		GlobalSetup.fakePurchases = true;
		LoginToken loginToken = new LoginToken();
		Auth.loginData = new LoginData(loginToken);
		if (loadLevels) {
			AllLevels.InitializeLevels();
		}

		foreach (PopupManager popupManager in popupManagers) {
			if (popupManager != null) {
				// Manager buttons go under the right container, cloned before the template is
				// hidden at the end of Awake.
				UIButton managerButton = NGUITools.AddChild(right, button.gameObject).GetComponent<UIButton>();
				NGUITools.SetActiveSelf(managerButton.gameObject, true);
				managerButton.GetComponentInChildren<UILabel>().text = popupManager.name;
				// Copied to a local so each click handler captures its own manager rather than the
				// shared loop variable.
				PopupManager manager = popupManager;
				EventDelegate.Set(managerButton.onClick, () => SetPopupManager(manager));
			}
		}

		IntegrationCallbacks.OnProgressReady = GuiTestUtils.OnProgressReady;
		IntegrationCallbacks.OnLoginFailed = GuiTestUtils.OnLoginFailed;
		IntegrationCallbacks.OnConnectionFailed = GuiTestUtils.OnConnectionFailed;
		IntegrationCallbacks.OnLoadFromBackup = GuiTestUtils.OnLoadFromBackup;
		IntegrationCallbacks.OnFriendsReceived = GuiTestUtils.OnFriendsReceived;
		IntegrationCallbacks.OnPaymentSystemInit = GuiTestUtils.OnPaymentSystemInit;
		IntegrationCallbacks.SyncAllLoginButtons = GuiTestUtils.SyncAllLoginButtons;
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GuiTestUtils.ShowGiftsAndBonusesPopup;

		// To avoid connection problem with the test web player, the initialize is called after the callbacks are set.
		Integration.Init();

		// A devLevel set in the inspector wins; otherwise GuiTestUtils supplies one.
		The.gameLogicAbstract = GuiTestUtils.GenerateRandomGameLogic();
		if (devLevel == null) {
			The.levelAbstract = GuiTestUtils.GetDevLevel();
		} else {
			The.levelAbstract = devLevel;
		}

		The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled = false;
        
		// Both maps are created here, so SetPopupManager only works once Awake has reached this
		// point.
		actions = new Dictionary<Type, System.Action>();
		buttonsByPopupType = new Dictionary<Type, UIButton>();

		actions.Add(typeof(ZenmerexPopupPermissionRequest), () => ZenmerexPopupPermissionRequest.ShowPopup(null));
		actions.Add(typeof(ZenmerexPopupGameExit), () => ZenmerexPopupGameExit.ShowPopup());
		actions.Add(typeof(ZenmerexPopupMoreGames5), () => ZenmerexPopupMoreGames5.ShowPopup());
		// Method groups such as this one are stored directly instead of being wrapped in a lambda.
		actions.Add(typeof(SpecialOfferPopup), SpecialOfferPopup.ShowTestPopup);
		actions.Add(typeof(SpecialOfferTexturePopup), SpecialOfferTexturePopup.ShowTestPopup);
		actions.Add(typeof(StarterPackPopup), StarterPackPopup.ShowTestPopup);
		actions.Add(typeof(WorldMapPopup), () => WorldMapPopup.ShowPopup(Campaign.FirstCampaign, null));

		// These lambdas read The.levelAbstract when clicked, not when registered, so a later
		// change to the level is picked up.
		actions.Add(typeof(LevelUnlockFitsPopup), () => LevelUnlockFitsPopup.ShowPopup(The.levelAbstract, null));
		actions.Add(typeof(LevelUnlockPopup), () => LevelUnlockPopup.ShowPopup(The.levelAbstract, null, null, true));
		actions.Add(typeof(CampaignUnlockPopup), () => CampaignUnlockPopup.ShowPopup(The.levelAbstract.levelParameters.campaign, null, null, true));
		actions.Add(typeof(BuyGoldBigScreenNew), () => BuyGoldBigScreenNew.ShowPopup(null, null));
		actions.Add(typeof(BuyGoldScreenNew), () => BuyGoldScreenNew.ShowPopup(1, null, null, null));

		actions.Add(typeof(BuyStarsPopup), () => BuyStarsPopup.ShowPopup(null, null));
		actions.Add(typeof(BuyStarsScreenPopup), () => BuyStarsScreenPopup.ShowPopup(null, null));

		actions.Add(typeof(NotEnoughGoldPopup), () => NotEnoughGoldPopup.ShowPopup(null));

		actions.Add(typeof(InviteFriendsSimplePopup), () => InviteFriendsSimplePopup.ShowPopup(null));
		actions.Add(typeof(LoginPopup), () => LoginPopup.ShowPopup(null, true));
		actions.Add(typeof(TutorialPopup), () => TutorialPopup.ShowPopup(null));
		actions.Add(typeof(LifeAndPremiumPopup), () => LifeAndPremiumPopup.ShowPopup());
		actions.Add(typeof(LifePopup), () => LifePopup.ShowPopup());
		actions.Add(typeof(VipPopup), () => VipPopup.ShowPopup(null));
		actions.Add(typeof(NoAdsPopup), () => NoAdsPopup.ShowPopup());
		actions.Add(typeof(DifficultySelectorPopup), () => DifficultySelectorPopup.ShowPopup(The.levelAbstract, null));
		actions.Add(typeof(GiftNotSentInvitePopup), () => GiftNotSentInvitePopup.ShowPopup(null));
		actions.Add(typeof(GiftNotSentTimerPopup), () => GiftNotSentTimerPopup.ShowPopup(null));
		actions.Add(typeof(GiftSentPopup), () => GiftSentPopup.ShowPopup(null));
		actions.Add(typeof(MultipleGiftSentPopup), () => MultipleGiftSentPopup.ShowPopup(null));
		actions.Add(typeof(PickAFriendPopup), () => PickAFriendPopup.ShowPopup());

		// Keyed as BuyScreenNew, but the click opens the shop through PopupManager with the Ruby
		// focus.
		actions.Add(typeof(BuyScreenNew), () => PopupManager.OpenShop(ShopFocusType.Ruby, null));
		actions.Add(typeof(BuySpellPopup), () => BuySpellPopup.ShowPopup(GuiTestUtils.GetRandomSpellKind(), true, null, false, false, false));
		actions.Add(typeof(PreLoseSpellPopup), () => PreLoseSpellPopup.ShowPopup(LostCondition.MovesOut, GuiTestUtils.GetRandomSpellKind(), true, null));
		actions.Add(typeof(CompletedGamePopup), () => CompletedGamePopup.ShowPopup());
		actions.Add(typeof(ConfirmPopup), () => ConfirmPopup.ShowPopup("Header", "Button 1", null, null));
		actions.Add(typeof(BigConfirmPopup), () => BigConfirmPopup.ShowPopup("Header", "Button 1", null));
		actions.Add(typeof(SpellShopPopup), () => SpellShopPopup.ShowPopup(SpellKind.AddTime, null));
		actions.Add(typeof(DailyBonusPopup), () => DailyBonusPopup.ShowPopup(GuiTestUtils.GetRandomDailyBonus(), null));
		actions.Add(typeof(LanguagePickerPopup), () => LanguagePickerPopup.ShowPopup(null));
		actions.Add(typeof(LoseLevelPopup), () => LoseLevelPopup.ShowPopup(LostCondition.MovesOut, null));
		actions.Add(typeof(MissionPopup), () => MissionPopup.ShowPopup(The.levelAbstract, null));
		actions.Add(typeof(QuitMissionPopup), () => QuitMissionPopup.ShowPopup(The.levelAbstract));
		actions.Add(typeof(RateGamePopup), () => RateGamePopup.ShowPopup(null));

		// Generated once and captured by the gift popups below, so every click on them draws from
		// the same list.
		List<GiftResponse> gifts = GuiTestUtils.GetRandomGifts();
		actions.Add(typeof(AskMassGiftPopup), () => AskMassGiftPopup.ShowPopup(GiftType.GIFT, null));
		actions.Add(typeof(AskMassKeysPopup), () => AskMassKeysPopup.ShowPopup(GiftType.UNLOCK, null));
		actions.Add(typeof(ReceivedGiftPopup), () => ReceivedGiftPopup.ShowPopup(GuiTestUtils.GetRandomGiftResponse(gifts, GiftType.LIFE), gifts, GiftType.LIFE, null));
		actions.Add(typeof(ReceivedKeyPopup), () => ReceivedKeyPopup.ShowPopup(GuiTestUtils.GetRandomGiftResponse(gifts, GiftType.UNLOCK_ACCEPTED), gifts, GiftType.UNLOCK_ACCEPTED, null));
		actions.Add(typeof(RequestGiftPopup), () => RequestGiftPopup.ShowPopup(GuiTestUtils.GetRandomGiftResponse(gifts, GiftType.GIFT), gifts, GiftType.GIFT, null));
		actions.Add(typeof(RequestKeyPopup), () => RequestKeyPopup.ShowPopup(GuiTestUtils.GetRandomGiftResponse(gifts, GiftType.UNLOCK), gifts, GiftType.UNLOCK, null));
		actions.Add(typeof(SendGiftPopup), () => SendGiftPopup.ShowPopup(FriendsTest.GetRandomFriendInfo(), null));
		actions.Add(typeof(SendMassGiftPopup), () => SendMassGiftPopup.ShowPopup(GiftType.LIFE, null));

		actions.Add(typeof(SpellPopup), () => SpellPopup.ShowPopup(GuiTestUtils.GetRandomSpellKind(), null, false, false, true, true, false));

		actions.Add(typeof(PreWinLevelPopup),
					() => PreWinLevelPopup.ShowPopup(null));
		actions.Add(typeof(WinLevelPopup),
					() => WinLevelPopup.ShowPopup(null));

		actions.Add(typeof(BonusPopupArtifact),
					() => BonusPopupArtifact.ShowPopup(GuiTestUtils.GetRandomBonus(BonusType.PER_DAY), null));

		actions.Add(typeof(BonusPopupGold),
					() => BonusPopupGold.ShowPopup(GuiTestUtils.GetRandomBonus(BonusType.PER_DAY), null));

		actions.Add(typeof(BonusPopupLife),
					() => BonusPopupLife.ShowPopup(GuiTestUtils.GetRandomBonus(BonusType.PER_DAY), null));

		actions.Add(typeof(BonusPopupRuby),
					() => BonusPopupRuby.ShowPopup(GuiTestUtils.GetRandomBonus(BonusType.PER_DAY), null));

		actions.Add(typeof(BonusPopupStars), () => BonusPopupStars.ShowPopup(GuiTestUtils.GetRandomBonus(BonusType.PER_DAY), null));

		actions.Add(typeof(PaymentErrorPopup), () => PaymentErrorPopup.ShowPopup());

		actions.Add(typeof(FriendProfilePopup), () => FriendProfilePopup.ShowPopup(FriendsTest.GetRandomFriendInfo(), null));
		actions.Add(typeof(FriendProfilePopupNew), () => FriendProfilePopupNew.ShowPopup(FriendsTest.GetRandomFriendInfo(), null));

		actions.Add(typeof(PopupBonusStart), () => PopupBonusStart.ShowPopup(null, null));
		// The button is enabled by whether the manager has PopupBonusPassed, but clicking it opens
		// WinLevelPopup.
		actions.Add(typeof(PopupBonusPassed), () => WinLevelPopup.ShowPopup(null));
		actions.Add(typeof(PopupBonusRestart), () => PopupBonusRestart.ShowPopup(null));
		actions.Add(typeof(PopupBonusUnavailable), () => PopupBonusUnavailable.ShowPopup(null, null));

		// Hidden so only the clones show; each clone is switched back on right after it is added.
		NGUITools.SetActiveSelf(button.gameObject, false);

		foreach (KeyValuePair<Type, System.Action> pair in actions) {
			Type type = pair.Key;
			UIButton b = NGUITools.AddChild(gameObject, button.gameObject).GetComponent<UIButton>();
			NGUITools.SetActiveSelf(b.gameObject, true);
			buttonsByPopupType.Add(type, b);
			// Concatenating with an empty string calls Type.ToString(), so the label is the full
			// type name.
			string s = type + "";
			b.GetComponentInChildren<UILabel>().text = s;
			// Local copy for the same capture reason as the manager buttons above.
			System.Action action = pair.Value;
			EventDelegate.Set(b.onClick, () => action());
		}
        
		UIButton bCustom = NGUITools.AddChild(gameObject, button.gameObject).GetComponent<UIButton>();
		NGUITools.SetActiveSelf(bCustom.gameObject, true);
		// Registered under typeof(GuiBasePrefabs) in buttonsByPopupType only. SetPopupManager
		// iterates actions, so it never enables, disables or relabels this button.
		buttonsByPopupType.Add(typeof(GuiBasePrefabs), bCustom);
		bCustom.GetComponentInChildren<UILabel>().text = "buttonCustom";
		// Registered only in buttonsByPopupType and not in actions, so SetPopupManager never
		// enables, disables or relabels it; the click starts a 10000 timeout whose callback does
		// nothing.
		EventDelegate.Set(bCustom.onClick, () => UIUtils.SetTimeout(() => { }, 10000, string.Empty, true, false));

		// The default language is turned into a string before ChangeLanguage is called.
		LanguageUtils.ChangeLanguage(The.languageSetup.GetDefaultLanguage() + "");

		Saves.LoadSaveOrCreateNew();
		// Runs last, after every popup button exists in buttonsByPopupType, which the lookup
		// inside needs.
		SetPopupManager(popupManagers[0]);
	}

	/// <summary>
	/// Opens seven confirm popups in a row to check stacking; some pass a button label (null, empty
	/// or text) and callbacks that open further confirm popups.
	/// </summary>
	public void SpawnButtons() {
		ConfirmPopup.ShowPopup("1111", null);
		ConfirmPopup.ShowPopup("2222", "button2", () => ConfirmPopup.ShowPopup("2222-1111", null), null);
		ConfirmPopup.ShowPopup("22aa", "", () => ConfirmPopup.ShowPopup("222aa-1111", null), null);
		ConfirmPopup.ShowPopup("3333", null);
		ConfirmPopup.ShowPopup("4444", "button4", () => ConfirmPopup.ShowPopup("4444-1111", null), null);
		ConfirmPopup.ShowPopup("5555", "", () => ConfirmPopup.ShowPopup("5555-1111", null), null);
		ConfirmPopup.ShowPopup("6666", "button6", () => ConfirmPopup.ShowPopup("6666-1111", null), () => ConfirmPopup.ShowPopup("66666-2222", null));
	}

	/// <summary>
	/// Handles only the first pending gift and passes itself as the callback, so each call handles
	/// one gift; the gift is read before RemoveFirstGift drops it. With no gifts it does nothing.
	/// </summary>
	private void recheckGiftsAndBonuses() {
		if (Friends.GiftCount() > 0) {
			GiftResponse giftResponse = Friends.GetFirstGift();
			GuiBase.GiftResponsePopups(giftResponse, Friends.currentGifts, recheckGiftsAndBonuses);
			Friends.RemoveFirstGift();
			GuiBase.UpdateResourceListeners(ResourceType.Mail, "RemoveAt0InTestRecheck");
		}
	}

	private void Update() {
		// No dragging or resetting while any popup is visible.
		if (IngamePopupGeneral.PopupsShown()) {
			return;
		}
		if (Input.GetMouseButton(0)) {
			// Holding the left button adds the mouse axis delta scaled by 5 * deltaTime; e.g.
			// Mouse X 2 at deltaTime 0.02 moves the target 0.2 along x.
			Vector3 mousePosition = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0);
			position = position + mousePosition*5*Time.deltaTime;
		} else if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) {
			// A right or middle click snaps the target to the parent's position, not to the
			// starting position.
			position = transform.parent.position;
		}

		// The blend factor is 20 * deltaTime: at 60 fps about 0.33, so a third of the remaining
		// gap closes each frame; at deltaTime 0.05 or more it reaches 1 and Lerp lands on the
		// target.
		transform.position = Vector3.Lerp(transform.position, position, 20 * Time.deltaTime);
	}

	/// <summary>
	/// Also reached from each manager button, so switching managers re-evaluates every popup button
	/// against the new manager.
	/// </summary>
	private void SetPopupManager(PopupManager popupManager) {
		Debug.Log("Adding popup manager: " + popupManager.name);
		popupManager.ManualAwake();
		foreach (KeyValuePair<Type, System.Action> pair in actions) {
			Type type = pair.Key;
			// Cannot miss, because Awake added a button for every key in actions.
			UIButton b = buttonsByPopupType[type];
			UILabel versionLabel = b.transform.FindChild("Version").GetComponent<UILabel>();
			GameObject focusLabel = b.transform.FindChild("NoAutoFocus").gameObject;

			if (loadPopups) {
				IngamePopupGeneral popupGeneral = PopupManager.GetPopup(type, false);
				// Unity's bool conversion treats both null and a destroyed object as false, so
				// either case disables the button and hides the focus marker.
				if (!popupGeneral) {
					UIUtils.SetEnabled(b, false);
					NGUITools.SetActiveSelf(focusLabel, false);
				} else {
					UIUtils.SetEnabled(b, true);

					// Version:
					int minVersion = popupGeneral.GetMinVersion();
					// The version label shows, for example, "3>2" only when the minimum version
					// exceeds the version; otherwise it is cleared.
					int maxVersion = popupGeneral.GetVersion();
					if (minVersion > maxVersion) {
						versionLabel.text = minVersion + ">" + maxVersion;
					} else {
						versionLabel.text = "";
					}

					// Focus:
					if (popupGeneral.HasPopupAutoFocus()) {
						NGUITools.SetActive(focusLabel, false);
					} else if (popupGeneral.HasPopupAutoFocusOtherButtons() && !popupGeneral.AutofocusSetFromCode()) {
						// The marker shows only when the popup lacks its own auto focus,
						// auto-focuses other buttons, and that focus is not set from code.
						NGUITools.SetActive(focusLabel, true);
					} else {
						NGUITools.SetActive(focusLabel, false);
					}
				}
			}
		}
	}
}
