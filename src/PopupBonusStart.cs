using System;

/// <summary>
/// Offers a bonus level: OK starts it (the current level when none is given).
/// </summary>
public class PopupBonusStart : ConfirmPopup
{
	public static void ShowPopup(LevelConfigAbstract level, Action onClose = null)
	{
		LevelConfigAbstract bonusLevel = level != null ? level : The.levelAbstract;
		Show(typeof(PopupBonusStart), null, null, () => DifficultySelectorPopup.StartLevel(bonusLevel), null, onClose);
	}
}
