/*
 * Lists the player's mailbox messages as buttons and turns accepted ones into rewards, lives or
 * friend-request answers. Init rebuilds the buttons from the mailbox, newest first. The popup
 * registers itself as a Mail resource listener on start, and UpdateResources calls Init again, so
 * the list can be rebuilt while open. Accept and AcceptSingle share one sequence: check CanAccept,
 * remove from mailbox data, drop and destroy the button, then Process the item. Items that would
 * add lives while lives are full are refused and stay in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MailBoxPopup : IngamePopup, IResourcesListener
{

    public delegate void OnButtonEventHandler(MailboxItem item);
    /// <summary>
    /// Raised only for ITEM_RESPONSE items, after the item has been removed from the mailbox.
    /// </summary>
    public static event OnButtonEventHandler OnItemResponseAccept;
    public MailBoxButton buttonPrefab;
    public GameObject panel;
    public UIToggle selectAllButton;
    public UIButton acceptButton;
    public GameObject noMessagesObject;
	
	/// <summary>
	/// Row spacing passed to MailBoxButton.SetPosition together with the row index.
	/// </summary>
	public int paddingY = 160;

    /// <summary>
    /// Buttons in display order; indexes here are the layout rows used by SetPosition.
    /// </summary>
    List<MailBoxButton> items = new List<MailBoxButton>();

    
    


    public static bool PopupExists()
    {
        return PopupManager.PopupExists(typeof (MailBoxPopup));
    }

    public static void ShowPopup()
    {
        if (PopupExists())
        {
            MailBoxPopup instance = PrefabLibrary.GetPreloadedPopup(typeof(MailBoxPopup)) as MailBoxPopup;
            instance.Init();

            instance.StartAnimation();
        }
        else
        {
            Debug.LogWarning("MailBoxPopup not found!");
        }
    }

    protected override void ManualOnDestroy()
    {
        // The listener is removed both here and in BeforeClose, so it is not left registered after
        // closing or destruction.
        RemoveResourceListener();
    }

    protected override void ManualStart()
    {
        AddResourceListener();
    }

    void Init() {
        // The prefab is a hidden template inside the popup; only its clones are shown.
        NGUITools.SetActiveSelf(buttonPrefab.gameObject, false);
        if (The.progress.mailbox.Count() > 0) {
            int i = 0;
            // Old buttons are destroyed before rebuilding, so a repeated Init does not duplicate
            // rows.
            items.ForEach(button => {
                NGUITools.Destroy(button.gameObject);
            });
            items = new List<MailBoxButton>();
            // Negating sentTime sorts in descending order, so the most recently sent message lands
            // in row 0.
            var sortedList = The.progress.mailbox.GetItems().OrderBy(x => -x.sentTime);
            foreach(MailboxItem mail in sortedList) {
                MailBoxButton button = NGUITools.AddChild(panel, buttonPrefab.gameObject).GetComponent<MailBoxButton>();
                button.SetItem(mail);
                button.SetPosition(i, paddingY);
                i++;
                NGUITools.SetActiveSelf(button.gameObject, true);
                items.Add(button);
            }

            NGUITools.SetActive(noMessagesObject, false);
            UIUtils.SetEnabled(acceptButton, true);
        }
        else
        {
            items.ForEach(button => {
                NGUITools.Destroy(button.gameObject);
            });
            items = new List<MailBoxButton>();
            NGUITools.SetActive(noMessagesObject, true);
            // With an empty mailbox the "no messages" object is shown and the accept button is
            // disabled.
            DisableButton();
        }
        
        // EventDelegate.Set replaces earlier handlers, so calling Init again does not stack
        // callbacks.
        EventDelegate.Set(selectAllButton.onChange, SelectAll);
        EventDelegate.Set(acceptButton.onClick, Accept);
    }

    void SelectAll() {
        if (items != null) {
            foreach (MailBoxButton item in items)
            {
                item.Selected = selectAllButton.value;
            }
        }
    }

    void Accept() {
        var acceptedItems = 0;
		// Iterates over a copy, because accepted buttons are removed from items inside the loop.
		var itemsList = new List<MailBoxButton>(items);
        var cannotAccept = false;
        foreach (MailBoxButton item in itemsList) {
            MailboxItem mailboxItem = item.GetMailboxItem();
            if (CanAccept(mailboxItem))
            {
                The.progress.mailbox.RemoveByMailboxItem(mailboxItem);
                items.Remove(item);
                Destroy(item.gameObject);
                Process(mailboxItem);
                acceptedItems += 1;
            }
            else {
                // Refused items stay in place, and the popup stays open behind the warning instead
                // of closing.
                cannotAccept = true;
            }
        }
        if (acceptedItems > 0)
        {
            // One Mail update is sent for the whole batch, and only when something was accepted.
            GuiBase.UpdateResourceListeners(ResourceType.Mail, "We removed " + acceptedItems + " items in mail box");
        }
        if (cannotAccept)
        {
            ConfirmPopup.ShowPopup(Localization.Get("LivesAlreadyFull"));
        }
        else {
            Close();
        }
    }

    protected override void BeforeClose()
    {
        base.BeforeClose();
        RemoveResourceListener();
    }

    /// <summary>
    /// Accepts one message from its own button, with the same checks and removal order as Accept.
    /// </summary>
    public void AcceptSingle(MailBoxButton gift) {
        MailboxItem mailboxItem = gift.GetMailboxItem();
        if (!CanAccept(mailboxItem))
        {
            SmallItemPopup.ShowPopup(Icons.Warning, Localization.Get("LivesAlreadyFull"));
            return;
        }
        
        The.progress.mailbox.RemoveByMailboxItem(mailboxItem);
        items.Remove(gift);
        Destroy(gift.gameObject);
        Process(mailboxItem);
        // Remaining buttons are renumbered from 0 so the removed row leaves no gap; the popup
        // closes once none remain.
        int i = 0;
        foreach(MailBoxButton button in items) {
            button.SetPosition(i, paddingY);
            i++;
        }
        GuiBase.UpdateResourceListeners(ResourceType.Mail, "We removed 1 item in mail box");
        if (items.Count <= 0) {
            Close();
        }
    }

    void DisableButton() {
        UIUtils.SetEnabled(acceptButton, false);
    }

    /// <summary>
    /// Blocks only gifts that would add lives while lives are full; every other type is always
    /// accepted.
    /// </summary>
    bool CanAccept(MailboxItem item) {
        if (item.type == GiftType.LIFE) {
            return !Wealth.IsLivesFull(false);
        }

        if (item.type == GiftType.MESSAGE) {
            // A message whose bonuses include a LIFE entry with amount 2 is refused while lives
            // are full; a LIFE entry with amount 0 does not count.
            bool hasLivesReward = item.items.Any(bonusItem => bonusItem.amount > 0 && bonusItem.type == RewardType.LIFE.ToString());
            if (hasLivesReward) {
                return !Wealth.IsLivesFull(false);
            }
            
        }

        return true;
    }

    void Process(MailboxItem item) {
        // Builds a one-element friend list for the request APIs; unknown senders get a FriendInfo
        // holding only their uid.
        FriendInfo friend = Friends.GetFriendInfo(item.senderUid);
        List<FriendInfo> friends = new List<FriendInfo>();
        if (friend == null && item.senderUid != Auth.GetClientUid())
        {
            if (item.type != GiftType.LIFE)
            {
                // Life gifts from unknown senders are expected and not logged as errors.
                Debug.LogError("Sender does not exist: " + item.senderUid);
            }
            friends.Add(new FriendInfo() { uid = item.senderUid });
        }
        else if (friend != null) {
            friends.Add(friend);
        }
        else
        {
            friends.Add(new FriendInfo() { uid = item.senderUid });
        }

        switch (item.type)
        {
            case GiftType.LIFE:
                // A life gift adds exactly one life and notifies Life listeners.
                Wealth.Add(WealthType.LIVES, 1, TransactionType.LifeGift);
                GuiBase.UpdateResourceListeners(ResourceType.Life, "We consumed the life gift");
                break;
            case GiftType.UNLOCK:
                Friends.AcceptGiftRequest(friends, item.id);
                Debug.Log("Unlock key request accepted");
                break;
            case GiftType.GIFT:
                Friends.AcceptGiftRequest(friends, item.id);
                Debug.Log("Life request accepted");
                break;
            case GiftType.MESSAGE:
                Debug.Log("Process message request: give bonuses to user");
                ProcessMessageRewards(item);
                break;
            case GiftType.ITEM_REQUEST:
                Debug.Log("Item response for " + item.data);
                Friends.AcceptItemRequest(friends, item.id);
                break;
            case GiftType.ITEM_RESPONSE:
                Debug.Log("Item response for " + item.data);
                if (OnItemResponseAccept != null)
                {
                    OnItemResponseAccept(item);
                }
                break;
            default:
                Debug.LogWarning("Mailbox popup doesn't know how to process request: " + item.type);
                break;
        }
        if (item.Expired()) {
            Debug.LogWarning("Item " + item.type + " already expired");
            return;
        }
    }

    /// <summary>
    /// Each bonus is processed inside its own try, so a bad bonus type is logged and the remaining
    /// bonuses are still granted.
    /// </summary>
    void ProcessMessageRewards(MailboxItem item) {
        foreach (BonusItem bonusItem in item.items)
        {
            try
            {
                RewardHelper.Process(bonusItem.GetRewardType(), bonusItem.amount, bonusItem.GetSpellKind(), bonusItem.GetArtifactKind(), bonusItem.GetHours());
            }
            catch (System.Exception)
            {
                Debug.LogError("Wrong item type:" + bonusItem.type);
            }
        }
    }

    public void RemoveResourceListener()
    {
        GuiBase.RemoveResourceListener(this);
    }

    public void AddResourceListener()
    {
        GuiBase.AddResourceListener(this);
    }

    /// <summary>
    /// Rebuilds the whole list from the mailbox whenever a Mail resource update reaches this
    /// listener.
    /// </summary>
    public void UpdateResources()
    {
        Init();
    }

    public void AnimateListener()
    {

    }

    public ResourceType GetResourceType()
    {
        return ResourceType.Mail;
    }
}
