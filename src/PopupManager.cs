using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the popup prefabs of a scene. ManualAwake makes this the manager that PopupExists,
/// GetPopup and PrefabLibrary read; without one, the manager of the scene's GuiSettings is taken.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public List<IngamePopupGeneral> popups = new List<IngamePopupGeneral>();

	private static PopupManager current;

	public void ManualAwake()
	{
		current = this;
	}

	private static PopupManager GetCurrent()
	{
		if (current == null)
		{
			GuiSettings guiSettings = GuiSettings.GetInstance();
			if (guiSettings != null && guiSettings.popupManager != null)
			{
				guiSettings.popupManager.ManualAwake();
			}
		}
		return current;
	}

	public static bool PopupExists(Type type)
	{
		return GetPopup(type, false) != null;
	}

	/// <summary>
	/// The prefab registered for exactly this popup type (a subclass does not count), or null;
	/// logMissing reports a missing one as an error.
	/// </summary>
	public static IngamePopupGeneral GetPopup(Type type, bool logMissing)
	{
		PopupManager manager = GetCurrent();
		if (manager != null)
		{
			foreach (IngamePopupGeneral popup in manager.popups)
			{
				if (popup != null && popup.GetType() == type)
				{
					return popup;
				}
			}
		}
		if (logMissing)
		{
			Debug.LogError("Popup prefab not found: " + type);
		}
		return null;
	}

	/// <summary>
	/// Remove ads and the premium account have popups of their own; everything else, and these
	/// where their popup is missing, opens the shop on the matching tab.
	/// </summary>
	public static void OpenShop(ShopFocusType focus, Action onClose = null)
	{
		if (focus == ShopFocusType.RemoveAds && NoAdsPopup.PopupExists())
		{
			NoAdsPopup.ShowPopup(onClose);
		}
		else if (focus == ShopFocusType.PremiumAccountSell && VipPopup.PopupExists())
		{
			VipPopup.ShowPopup(onClose);
		}
		else
		{
			BuyScreenNew.ShowPopup(focus, onClose);
		}
	}
}
