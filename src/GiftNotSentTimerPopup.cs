using System;
using UnityEngine;

/// <summary>
/// Gifts cannot be sent yet: counts down the time until the next one can go, and closes when the
/// wait ends; with nothing to wait for it stays until the player closes it.
/// </summary>
public class GiftNotSentTimerPopup : IngamePopup
{
	public CountDown timer;

	public static void ShowPopup(Action onClose)
	{
		if (!PopupManager.PopupExists(typeof(GiftNotSentTimerPopup)))
		{
			Debug.LogWarning("GiftNotSentTimerPopup not found!");
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		GiftNotSentTimerPopup popup = (GiftNotSentTimerPopup)PrefabLibrary.GetPreloadedPopup(typeof(GiftNotSentTimerPopup));
		if (popup.timer != null)
		{
			float delay = Friends.GetDelayTillNextRequest(GiftType.LIFE);
			popup.timer.SetTimer(delay, 0, false, delay > 0 ? popup.Close : (Action)null);
		}
		popup.onClose = onClose;
		popup.StartAnimation();
	}
}
