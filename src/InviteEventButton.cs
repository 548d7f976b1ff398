using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that invites friends through the partner network; shown while friends are supported.
/// SyncAll refreshes every live one when the friend list changes.
/// </summary>
public class InviteEventButton : MonoBehaviour
{
	static readonly List<InviteEventButton> buttons = new List<InviteEventButton>();

	public UIButton button;

	public static void SyncAll()
	{
		foreach (var b in buttons.ToArray())
			b.Sync();
	}

	void Awake()
	{
		buttons.Add(this);
		if (button == null)
			button = GetComponent<UIButton>();
		if (button != null)
			EventDelegate.Set(button.onClick, Friends.InviteFriendsSocialNetwork);
		Sync();
	}

	void OnDestroy()
	{
		buttons.Remove(this);
	}

	void Sync()
	{
		NGUITools.SetActiveSelf(gameObject, Friends.IsFriendsSupported());
	}
}
