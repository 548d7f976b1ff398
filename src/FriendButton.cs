using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One friend in a pick list: photo, name, a checkbox for mass sending and a button that sends
/// this friend a life (LIFE) or a request (other gift types) at once.
/// </summary>
public class FriendButton : MonoBehaviour
{
	public UILabel nameLabel;
	public GameObject photo;
	public GameObject loading;
	public UIToggle checkbox;
	public UIButton sendButton;

	public int slotNumber;
	public FriendInfo friendInfo;
	public GiftType GiftType = GiftType.LIFE;

	private Action<FriendInfo, bool> checkboxCallback;
	private Action<FriendButton> afterSendAction;
	private MonsterKind fallBackFace;
	private int photoW = 100;
	private int photoH = 100;

	public void SetFriendInfo(FriendInfo info, MonsterKind fallBackFace, int photoW, int photoH)
	{
		friendInfo = info;
		this.fallBackFace = fallBackFace;
		this.photoW = photoW;
		this.photoH = photoH;
	}

	public void CheckboxCallback(Action<FriendInfo, bool> callback)
	{
		checkboxCallback = callback;
	}

	public void SetAfterSendAction(Action<FriendButton> action)
	{
		afterSendAction = action;
	}

	/// <summary>
	/// Shows the friend set last and wires the checkbox and the send button.
	/// </summary>
	public void ManualStart()
	{
		if (friendInfo == null)
			return;
		if (nameLabel != null)
			nameLabel.text = friendInfo.GetFullName();
		friendInfo.GetPhoto(loading, photo, fallBackFace, photoW, photoH);
		if (checkbox != null)
			EventDelegate.Set(checkbox.onChange, OnCheckboxChanged);
		if (sendButton != null)
			EventDelegate.Set(sendButton.onClick, Send);
	}

	/// <summary>
	/// Back to the unsent state, for a new friend in this slot.
	/// </summary>
	public void Reset()
	{
		if (sendButton != null)
			sendButton.isEnabled = true;
	}

	public void SetCheckboxChecked(bool value)
	{
		if (checkbox != null)
			checkbox.value = value;
	}

	public void CheckboxCheck(List<FriendInfo> checkedFriends)
	{
		SetCheckboxChecked(checkedFriends.Contains(friendInfo));
	}

	void OnCheckboxChanged()
	{
		if (checkboxCallback != null)
			checkboxCallback(friendInfo, checkbox.value);
	}

	void Send()
	{
		var friends = new List<FriendInfo> { friendInfo };
		if (GiftType == GiftType.LIFE)
			Friends.SendGifts(friends, AfterSend);
		else
			Friends.RequestGifts(friends, GiftType, AfterSend);
	}

	void AfterSend()
	{
		if (sendButton != null)
			sendButton.isEnabled = false;
		if (afterSendAction != null)
			afterSendAction(this);
	}
}
