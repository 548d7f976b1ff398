using System;
using UnityEngine;

/// <summary>
/// Invites friends through the signed-in network; the popup closes once they are invited.
/// </summary>
public class InviteFriendsPopup : IngamePopup
{
	public InviteButtons inviteButtons;

	public static void ShowPopup()
	{
		Show(typeof(InviteFriendsPopup), null);
	}

	/// <summary>
	/// Without the popup onClose runs at once, so the caller's flow goes on.
	/// </summary>
	internal static void Show(Type type, Action onClose)
	{
		if (!PopupManager.PopupExists(type))
		{
			Debug.LogWarning(type + " not found!");
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		InviteFriendsPopup popup = (InviteFriendsPopup)PrefabLibrary.GetPreloadedPopup(type);
		if (popup.inviteButtons != null)
		{
			popup.inviteButtons.SyncInviteButton(popup.Invite);
			popup.inviteButtons.SetAutoFocus(popup);
		}
		popup.onClose = onClose;
		popup.StartAnimation();
	}

	private void Invite()
	{
		Friends.InviteFriendsSocialNetwork();
		Close();
	}
}
