using System;

/// <summary>
/// The newer layout of the friend's profile.
/// </summary>
public class FriendProfilePopupNew : FriendProfilePopup
{
	public new static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
	{
		Show(typeof(FriendProfilePopupNew), friendInfo, onClose);
	}
}
