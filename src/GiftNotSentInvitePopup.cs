using System;

/// <summary>
/// No friend can take a gift: offers to invite friends instead.
/// </summary>
public class GiftNotSentInvitePopup : InviteFriendsPopup
{
	public static void ShowPopup(Action onClose)
	{
		Show(typeof(GiftNotSentInvitePopup), onClose);
	}
}
