/*
 * Opens this invite popup variant through InviteFriendsPopup.Show with the caller's onClose.
 */
using System;

public class InviteFriendsSimplePopup : InviteFriendsPopup
{
	public static void ShowPopup(Action onClose)
	{
		Show(typeof(InviteFriendsSimplePopup), onClose);
	}
}
