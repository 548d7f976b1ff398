/*
 * Opens the spell shop list, whose items close the popup through the callback given in Init.
 * Without the shop popup, it logs a warning and opens the buy popup for the default spell.
 */
using System;
using UnityEngine;

public class SpellShopPopup : IngamePopup
{
	[Required]
	public BuySpellList buySpellList;

	public static bool PopupExists()
	{
		return PopupManager.PopupExists(typeof(SpellShopPopup));
	}

	public static void ShowPopup(SpellKind defaultSpellKind, System.Action onClose = null)
	{
		if (PopupExists())
		{
			SpellShopPopup popup = (SpellShopPopup)PrefabLibrary.GetPreloadedPopup(typeof(SpellShopPopup));
            popup.onClose = onClose;
			popup.Init ();
			popup.StartAnimation();
		}
		else
		{
			Debug.LogWarning("No spellshop popup found!");
			BuySpellPopup.ShowPopup(defaultSpellKind, true);
		}
	}

	private void Init()
	{
		buySpellList.Init(delegate(){	Close();	});
	}
}
