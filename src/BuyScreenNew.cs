using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop: one button per ruby pack the payment service sells (the active special offer marked
/// on its pack) and one per item of rubySetup's buy list (the boosters), opened on the tab that the
/// caller focuses. A button buys its pack or item.
/// </summary>
public class BuyScreenNew : IngamePopup
{
	public BuyScreenButton buttonPrefab;
	public BuyScreenItemButton itemButtonPrefab;
	public GameObject buttonsParent;
	public TabControl tabControl;
	public bool horizontalButtons;
	public int popularId = 2;

	private readonly List<MonoBehaviour> buttons = new List<MonoBehaviour>();

	public static void ShowPopup(ShopFocusType focus, Action onClose = null)
	{
		Show(typeof(BuyScreenNew), focus, onClose);
	}

	/// <summary>
	/// Without the shop's prefab onClose runs at once, so the caller's flow goes on.
	/// </summary>
	internal static BuyScreenNew Show(Type type, ShopFocusType focus, Action onClose)
	{
		if (!PopupManager.PopupExists(type))
		{
			Debug.LogWarning(type + " not found!");
			if (onClose != null)
			{
				onClose();
			}
			return null;
		}
		BuyScreenNew popup = (BuyScreenNew)PrefabLibrary.GetPreloadedPopup(type);
		popup.SetFocus(focus);
		popup.CreateButtons();
		popup.onClose = onClose;
		popup.StartAnimation();
		return popup;
	}

	private void SetFocus(ShopFocusType focus)
	{
		TabType tab = focus == ShopFocusType.RemoveAds ? TabType.RemoveAds : focus == ShopFocusType.PremiumAccountSell ? TabType.PremiumAccount : TabType.Ruby;
		if (tabControl != null && tabControl.TabExists(tab))
		{
			tabControl.SetActiveTab(tab);
		}
	}

	/// <summary>
	/// The prefab buttons stay hidden as the templates; earlier buttons are replaced.
	/// </summary>
	private void CreateButtons()
	{
		foreach (MonoBehaviour old in buttons)
		{
			if (old != null)
			{
				NGUITools.Destroy(old.gameObject);
			}
		}
		buttons.Clear();
		if (itemButtonPrefab != null)
		{
			NGUITools.SetActiveSelf(itemButtonPrefab.gameObject, false);
			foreach (BuyItemObject item in The.rubySetup.GetBuyItemsList())
			{
				BuyScreenItemButton itemButton = NGUITools.AddChild(buttonsParent != null ? buttonsParent : gameObject, itemButtonPrefab.gameObject).GetComponent<BuyScreenItemButton>();
				NGUITools.SetActiveSelf(itemButton.gameObject, true);
				itemButton.InitButton(item, Close);
				buttons.Add(itemButton);
			}
		}
		if (buttonPrefab == null || !Payments.PaymentServiceExists())
		{
			return;
		}
		NGUITools.SetActiveSelf(buttonPrefab.gameObject, false);
		PurchaseKind[] packs = The.paymentService.ListAvailableForSellRubiesPacks();
		OfferData offer = SpecialSaleManager.ActiveOffer();
		for (int i = 0; i < packs.Length; i++)
		{
			BuyScreenButton button = NGUITools.AddChild(buttonsParent != null ? buttonsParent : gameObject, buttonPrefab.gameObject).GetComponent<BuyScreenButton>();
			NGUITools.SetActiveSelf(button.gameObject, true);
			button.SetPopup(this);
			button.SetOffer(offer);
			button.Init(packs[i], i + 1, i, 0f, packs.Length, popularId, -1, -1, horizontalButtons);
			button.SetPosition(i, packs.Length, horizontalButtons);
			button.SetAction(Payments.Purchase);
			buttons.Add(button);
		}
	}
}
