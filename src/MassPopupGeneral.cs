/*
 * Lets the player pick friends, chosen at random, to send a gift or request to as a group. The
 * pool comes from Friends.GetFriendsCanRequest for the current giftType. Friends are drawn from it
 * without replacement into up to maxItemCount buttons laid out on a grid. Every drawn friend
 * starts checked, and checkedFriends is the list the send button uses. After a button sends,
 * GetOtherFriend fills it with a new friend from the pool, or hides it and closes the gap when the
 * pool is empty. If the pool is empty at reload, the popup closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MassPopupGeneral : IngamePopup
{

    public FriendButton extistingFriendButtonPrefab;
    public GameObject existingFriendsPanel;
	
	public UIButton sendGiftsButton;
    public UIToggle selectAll;
    public GameObject noFriendsLabel;
    public UIButton reloadButton;
    public UIGridScaler friendsGrid;

    /// <summary>
    /// Alternated by SelectAll regardless of the toggle's own value.
    /// </summary>
    bool selectedAll = false;
	
	public int spacing = 144; 

    /// <summary>
    /// Friends not yet shown, keyed by uid; GetRandomFriend removes each one it returns, so no
    /// friend appears twice per reload.
    /// </summary>
    internal Dictionary<string, FriendInfo> availableRandomFriends = new Dictionary<string, FriendInfo>();
    /// <summary>
    /// Friends who will receive the mass send; filled through CheckboxCallback, without duplicates.
    /// </summary>
    internal List<FriendInfo> checkedFriends = new List<FriendInfo>();
    internal List<FriendButton> friendButtonsList = new List<FriendButton>();
	
	public int spacingY = 190; 
    public int paddingX = -144;
	
	
	public int paddingY = 90;
    public int maxItemCount = 6;
    public int rows = 2;

    /// <summary>
    /// Chooses both the pool of friends and the send path: GIFT and UNLOCK request, LIFE sends, and
    /// other types only log a warning.
    /// </summary>
    internal GiftType giftType = GiftType.GIFT;

    protected override void ManualStart()
    {
        if (reloadButton != null)
        {
            EventDelegate.Set(reloadButton.onClick, ReloadFriends);
        }
        if (selectAll != null) {
            EventDelegate.Set(selectAll.onChange, SelectAll);
        }

        EventDelegate.Set(sendGiftsButton.onClick, SendRequests);    
    }

    void SendRequests()
    {
        if (giftType == GiftType.GIFT || giftType == GiftType.UNLOCK)
        {
            // Close is passed as the completion action, so the popup closes after the request call
            // finishes.
            Friends.RequestGifts(checkedFriends, giftType, Close, string.Empty);
        } else if (giftType == GiftType.LIFE) {
            Friends.SendGifts(checkedFriends, Close);
        }
        else
        {
            Debug.LogWarning("Wrong gift type for mass send:" + giftType);
        }
    }

    /// <summary>
    /// The first call unchecks all buttons and the next checks all, alternating on selectedAll
    /// rather than reading selectAll.value.
    /// </summary>
    void SelectAll() {
        if (selectedAll)
        {
            foreach (var item in friendButtonsList)
            {
                item.SetCheckboxChecked(true);
            }

            selectedAll = false;
        }
        else { 
            foreach (var item in friendButtonsList)
            {
                item.SetCheckboxChecked(false);
            }
            selectedAll = true;
        }
    }

    internal void ReloadFriends() {
        UpdateFriendList();
    }

    /// <summary>
    /// Called after a button has sent. It reuses the button for a new random friend, or drops it
    /// and reflows the grid when the pool is exhausted.
    /// </summary>
    void GetOtherFriend(FriendButton friend)
    {
            FriendInfo info = GetRandomFriend();
            if (info == null)
            {
                if (friendButtonsList.Contains(friend))
                {
                    friendButtonsList.Remove(friend);
                }
                NGUITools.SetActive(friend.gameObject, false);

                // Reflow reassigns slots 0..n-1 in list order, so the remaining buttons close up.
                CompressList();
                return;
            }
            friend.SetFriendInfo(info, MonsterKind.None, 100, 100);
            friend.ManualStart();
            friend.Reset();
     }



    void CompressList() {
        int i = 0;
        foreach (var item in friendButtonsList)
        {
            SetPosition(item, i);
            i++;
        }
    }

    void UpdateFriendList() {
        // Refills the pool first; when it is empty this shows the invite popup and closes.
        ResetRandomFriends();
        
        if (friendButtonsList != null && friendButtonsList.Count > 0)
        {
            Debug.Log("friend list not empty!");
            // Existing buttons are reused: checks are cleared, and each drawn friend is checked
            // again.
            checkedFriends.Clear();
            foreach (FriendButton friend in friendButtonsList)
            {
                FriendInfo info = GetRandomFriend();
                friend.SetFriendInfo(info, MonsterKind.None, 100, 100);
                friend.ManualStart();
                friend.Reset();
                // When the pool runs out, a button may get a null FriendInfo and is not added to
                // checkedFriends.
                if (info != null)
                {
                    CheckboxCallback(info, true);
                }
                friend.CheckboxCheck(checkedFriends);
            }
        }
        else {
            Debug.Log("Friend list is empty");
            // First load creates the buttons and focuses the send button, which
            // AutofocusSetFromCode allows.
            AddFriendButtons();
            if (sendGiftsButton != null)
            {
                global::AutoFocusButton.Set(sendGiftsButton.gameObject);
            }
        }

    }

    protected internal override bool AutofocusSetFromCode()
    {
        return true;
    }

    /// <summary>
    /// Picks a uniformly random entry and removes it from the pool. With 3 friends, Range(0, 3)
    /// returns 0, 1 or 2, and the pool then holds 2.
    /// </summary>
    FriendInfo GetRandomFriend() {
        if (availableRandomFriends.Count == 0)
        {
            Debug.Log("Available friends count = 0");
            return null;
        }
        int index = UnityEngine.Random.Range(0, availableRandomFriends.Count);
        // Dictionary values cannot be indexed, so they are copied to a list for each draw.
        List<FriendInfo> values = new List<FriendInfo>(availableRandomFriends.Values);
        FriendInfo item = values[index];
        availableRandomFriends.Remove(item.uid);
        return item;
	}

    

    void ResetRandomFriends() {
        availableRandomFriends.Clear();
        availableRandomFriends = Friends.GetFriendsCanRequest(giftType, false);
        if (availableRandomFriends.Count == 0)
        {
            GiftNotSentInvitePopup.ShowPopup(Close);
            Debug.Log("No friends found to ask lives!!");
        }
        if (availableRandomFriends.Count == 0) {
            Close();
        }
    }

    void AddFriendButtons()
    {
        friendButtonsList = new List<FriendButton>();
        // Makes maxItemCount attempts, but a button is added only while the pool lasts, so 2
        // friends give 2 buttons.
        for(var i = 0; i < maxItemCount; i++) {
            AddFriendButton(i);
        }

        if (friendButtonsList.Count == 0)
        {
            if (noFriendsLabel != null)
            {
                NGUITools.SetActiveSelf(noFriendsLabel, true);
            }
        }
        else
        {
            if (noFriendsLabel != null)
            {
                NGUITools.SetActiveSelf(noFriendsLabel, false);
            }
        }
		
    }

    void CheckboxCallback(FriendInfo friendInfo, bool Checked)
    {
        if (Checked)
        {
            if (!checkedFriends.Contains(friendInfo))
            {
                checkedFriends.Add(friendInfo);
            }
            else {

            }
        }
        else
        {
           checkedFriends.Remove(friendInfo);
        }
    }

    GameObject GetFriendPickPrefab()
    {
        // A prefab assigned in the inspector takes priority over the shared one from GuiSettings.
        if (extistingFriendButtonPrefab != null)
        {
            return extistingFriendButtonPrefab.gameObject;
        }
        return GuiSettings.GetFriendPickPrefab();
    }
    
    void AddFriendButton(int x)
    {
        if (GetFriendPickPrefab() == null)
        {
            Debug.LogError("Friend prefab is null!");
            return;
        }
        
        FriendInfo info = GetRandomFriend();
        if (info != null)
        {
            FriendButton lastButton = NGUITools.AddChild(existingFriendsPanel, GetFriendPickPrefab()).GetComponent<FriendButton>();
            SetPosition(lastButton, x);
            Debug.Log("Set friend: " + giftType);
            lastButton.GiftType = giftType;
            lastButton.CheckboxCallback(CheckboxCallback);
            lastButton.SetFriendInfo(info, MonsterKind.None, 100, 100);
            // After sending, this button asks GetOtherFriend for a replacement.
            lastButton.SetAfterSendAction(GetOtherFriend);
            lastButton.ManualStart();
            // New buttons start checked, so by default a send goes to every visible friend.
            CheckboxCallback(lastButton.friendInfo, true);
            lastButton.CheckboxCheck(checkedFriends);
            friendButtonsList.Add(lastButton);
        }

    }

    void SetPosition(FriendButton friend, int x) {
        // With maxItemCount 6 and rows 2 there are 3 columns; when integer division gives 0
        // columns, it falls back to 3.
        int columnsCount = maxItemCount / rows;
        if (columnsCount == 0)
        {
            columnsCount = 3;
        }
        // For slot 4: column 4 % 3 = 1 gives x = -144 + 144 = 0, and row 4 / 3 = 1 gives y = 90 -
        // 190 = -100.
        friend.transform.localPosition = new Vector3(paddingX + x % columnsCount * spacing, paddingY - x / columnsCount * spacingY, -1);
        friend.slotNumber = x;
    }
}
