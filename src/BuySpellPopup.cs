using System;
using UnityEngine;

/// <summary>
/// The spell popup opened to buy a spell the player has none of. After buying, the spell is cast
/// at once (instantCast) or the spell popup comes back to use it (castDialogAfterBuy). onlyBuy, in
/// the tutorial, takes the close buttons away.
/// </summary>
public class BuySpellPopup : SpellPopup
{
	public static void ShowPopup(SpellKind spellKind, bool castDialogAfterBuy, Action onClose = null, bool onlyBuy = false, bool showFinger = false, bool instantCast = false)
	{
		Show(typeof(BuySpellPopup), spellKind, castDialogAfterBuy, onClose, onlyBuy, showFinger, instantCast);
	}

	/// <summary>
	/// Without the popup onClose runs at once, so the caller's flow goes on.
	/// </summary>
	internal static BuySpellPopup Show(Type type, SpellKind spellKind, bool castDialogAfterBuy, Action onClose, bool onlyBuy, bool showFinger, bool instantCast)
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
		BuySpellPopup popup = (BuySpellPopup)PrefabLibrary.GetPreloadedPopup(type);
		popup.SetSpellKind(spellKind);
		popup.SetLevel(The.levelAbstract);
		popup.castDialogAfterBuy = castDialogAfterBuy;
		popup.instantCast = instantCast;
		if (onlyBuy)
		{
			UIUtils.SetEnabled(popup.CloseCross, false);
			UIUtils.SetEnabled(popup.CloseButton, false);
		}
		if (showFinger && popup.tutorialButton != null)
		{
			popup.tutorialButton.Activate();
		}
		popup.onClose = onClose;
		popup.StartAnimation();
		return popup;
	}
}
