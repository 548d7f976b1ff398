/*
 * Fills the preloaded prefab of a friend's profile with the full name, total stars and photo, then
 * starts it; without the prefab only a warning is logged and onClose never runs.
 */
using System;
using UnityEngine;

/// <summary>
/// A friend's name, photo and stars.
/// </summary>
public class FriendProfilePopup : IngamePopup
{
	public UILabel nameLabel;
	public UILabel starsLabel;
	public GameObject photo;
	public GameObject photoLoading;

	public static void ShowPopup(FriendInfo friendInfo, Action onClose = null)
	{
		Show(typeof(FriendProfilePopup), friendInfo, onClose);
	}

	/// <summary>
	/// Takes the popup type so a subclass shows its own prefab through this same setup.
	/// </summary>
	internal static void Show(Type type, FriendInfo friendInfo, Action onClose)
	{
		if (!PopupManager.PopupExists(type))
		{
			Debug.LogWarning(type + " not found!");
			return;
		}
		FriendProfilePopup popup = (FriendProfilePopup)PrefabLibrary.GetPreloadedPopup(type);
		ConfirmPopup.SetText(popup.nameLabel, friendInfo.GetFullName());
		ConfirmPopup.SetText(popup.starsLabel, friendInfo.GetTotalStars().ToString());
		if (popup.photo != null)
		{
			friendInfo.GetPhoto(popup.photoLoading, popup.photo);
		}
		popup.onClose = onClose;
		popup.StartAnimation();
	}
}
