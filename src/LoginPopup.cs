using System;
using UnityEngine;

/// <summary>
/// The sign-in buttons; with closeOnLogin the popup closes once the player is signed in.
/// </summary>
public class LoginPopup : IngamePopup
{
	public LoginButtons loginButtons;

	public static void ShowPopup(Action onClose, bool closeOnLogin)
	{
		if (!PopupManager.PopupExists(typeof(LoginPopup)))
		{
			Debug.LogWarning("LoginPopup not found!");
			return;
		}
		LoginPopup popup = (LoginPopup)PrefabLibrary.GetPreloadedPopup(typeof(LoginPopup));
		if (popup.loginButtons != null)
		{
			popup.loginButtons.callback = closeOnLogin ? (Action)popup.CloseWhenSignedIn : null;
			popup.loginButtons.SetAutoFocus(popup);
		}
		popup.onClose = onClose;
		popup.StartAnimation();
	}

	private void CloseWhenSignedIn()
	{
		if (!Auth.CanLogin() && !IsPopupNotShownOrInHidingProcess())
		{
			Close();
		}
	}
}
