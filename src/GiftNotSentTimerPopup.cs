using System;
using UnityEngine;

/// <summary>
/// Gifts cannot be sent yet: counts down the time until the next one can go, and closes when it
/// can.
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
			popup.timer.SetTimer(Friends.GetDelayTillNextRequest(GiftType.LIFE), 0, false, popup.Close);
		}
		popup.onClose = onClose;
		popup.StartAnimation();
	}
}
