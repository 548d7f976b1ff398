using System;

/// <summary>
/// Offered when a level is about to be lost: tells why (moves or time out) and sells the spell
/// that saves it. Closing it lets the loss go on through onClose.
/// </summary>
public class PreLoseSpellPopup : BuySpellPopup
{
	public UILabel lostLabel;

	public static void ShowPopup(LostCondition lostCondition, SpellKind spellKind, bool instantCast, Action onClose)
	{
		PreLoseSpellPopup popup = Show(typeof(PreLoseSpellPopup), spellKind, true, onClose, false, false, instantCast) as PreLoseSpellPopup;
		if (popup != null && The.levelAbstract != null)
		{
			ConfirmPopup.SetText(popup.lostLabel, The.levelAbstract.GetLostTargetText(lostCondition));
		}
	}
}
