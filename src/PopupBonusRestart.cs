using System;

/// <summary>
/// Offers to play the bonus level again: OK replays it.
/// </summary>
public class PopupBonusRestart : ConfirmPopup
{
	public static void ShowPopup(Action onClose = null)
	{
		Show(typeof(PopupBonusRestart), null, null, () => The.scenesLogic.Replay(), null, onClose);
	}
}
