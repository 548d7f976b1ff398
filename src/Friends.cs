/*
 * Keeps the client's friend roster, the player's own profile and a queue of incoming gifts in
 * static state, and passes friend, gift and invite actions to the server or the payment service. A
 * friends request decoded in StartFriendsRequest feeds UpdateFriends, which drops friends missing
 * from the new list and lets AddFriends insert new ones or replace known ones. The player's own
 * FriendInfo is built lazily in GetMyInfo, and its empty fields are filled in when a player info
 * response arrives through SetPlayerInfoResponse. Sending and requesting gifts can go through a
 * confirmation popup, depending on a config flag. Friend uids saved in prefs as a JSON array can
 * be turned back into roster entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;


public static class Friends
{
    /// <summary>
    /// Set to true once any friend info response decodes to non-null; nothing in this class resets
    /// it.
    /// </summary>
    public static bool gotAtLeastOneFriendInfo = false;
    /// <summary>
    /// Roster keyed by uid; AddFriends inserts each entry under its own uid.
    /// </summary>
    private static Dictionary<string, FriendInfo> ourFriends = new Dictionary<string, FriendInfo>();
    /// <summary>
    /// Queue of gifts: AddGifts appends to the end, while GetFirstGift and RemoveFirstGift read and
    /// drop index 0.
    /// </summary>
    public static List<GiftResponse> currentGifts = new List<GiftResponse>();
    /// <summary>
    /// The player's own entry, created by GetMyInfo or replaced by CreateSyncMyInfoRequest; it is
    /// the same object as a roster entry only when GetMyInfo took it from ourFriends.
    /// </summary>
    public static FriendInfo myFriendInfo;
    /// <summary>
    /// Last response stored by SetPlayerInfoResponse; GetMyInfo merges it into myFriendInfo when
    /// building that entry.
    /// </summary>
    internal static PlayerInfoResponse myPlayerInfoResponse;

    /// <summary>
    /// Makes the roster match the given list: stored uids not in the list are removed, then
    /// AddFriends adds or merges the rest. A null list counts as empty, so every friend is removed.
    /// Each stored uid is checked against the whole list, so the cost grows with both sizes.
    /// </summary>
    public static void UpdateFriends(List<FriendInfo> friends)
    {
        if (ourFriends == null)
        {
            ourFriends = new Dictionary<string, FriendInfo>();
        }

        if (friends == null)
        {
            friends = new List<FriendInfo>();
        }

        // Removals are gathered first because removing from a Dictionary while enumerating it
        // throws InvalidOperationException.
        var removedFriends = new List<FriendInfo>();
        foreach (var pair in ourFriends)
        {
            var found = false;
            foreach (var f in friends)
            {
                if (f.uid == pair.Key)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                removedFriends.Add(pair.Value);
            }
        }

        foreach (var f in removedFriends)
        {
            ourFriends.Remove(f.uid);
        }
        AddFriends(friends);

        InviteEventButton.SyncAll();

        // Both listeners are notified only after the roster has been changed, so gift and friend
        // counters read the new state.
        GuiBase.UpdateResourceListeners(ResourceType.Gift, "New friends with timers reveived");
        GuiBase.UpdateResourceListeners(ResourceType.Friends, "New friends with timers reveived");
    }

    /// <summary>
    /// Adds or replaces by uid but never removes. Example: roster {a}, list [a2, b] where a2 has
    /// uid a: a2 takes a's slot merged with old a, and b is added with a new gift timer. If a uid
    /// appears twice in the list, the second copy merges with the first. A null list only logs, and
    /// the callback and sync still run.
    /// </summary>
    public static void AddFriends(List<FriendInfo> friends)
    {
        if (friends != null)
        {
            if (The.config.HasFlag(Flag.MapLog)) 
            {
                Debug.LogWarning("Adding new friends:" + friends.Count);
            }
            foreach(FriendInfo friend in friends)
            {
                if (!FriendExists(friend.uid))
                {
                    // giftAfter is divided by 1000 for the timer, so 90000 becomes 90.
                    friend.giftAfterTimer = new RealTimer(friend.giftAfter / 1000f);

                    ourFriends.Add(friend.uid, friend);
                }
                else
                {

                    // The incoming object takes the old one's slot first, then Merge runs on the
                    // new object with the old one as argument.
                    FriendInfo oldInfo = ourFriends[friend.uid];
                    ourFriends.Remove(friend.uid);
                    ourFriends.Add(friend.uid, friend);
                    friend.Merge(oldInfo);
                    if (The.config.HasFlag(Flag.MapLog))
                    {
                        Debug.LogWarning("Friend already exists!:"+friend.name);

                    }
                }

            }
        }
        else
        {
            Debug.LogWarning("No new friends found, NRE");
        }

        if (IntegrationCallbacks.OnFriendsReceived != null) {
            IntegrationCallbacks.OnFriendsReceived();
        }

        InviteEventButton.SyncAll();
    }


    /// <summary>
    /// Sets myFriendInfo from the arguments and the client uid at once, before any server reply,
    /// and discards whatever the earlier entry held. The caller must send the wrapped request it
    /// returns.
    /// </summary>
    public static AbstractRequest CreateSyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
    {
        myFriendInfo = new FriendInfo();
        myFriendInfo.name = name;
        myFriendInfo.photo = photo;
        myFriendInfo.uid = Auth.GetClientUid();

        var request = new SyncMyInfoRequest(name, photo, gender, age, lang);
        return Server.WrapRequest(request);
    }


    /// <summary>
    /// Asks the server for one friend's data by uid and partner name. The callback gets the decoded
    /// response, which may be null, together with the debug flag. An ErrorException from decoding
    /// or from the callback is logged and shown in a popup when debug is set. If decoding throws,
    /// the callback is skipped.
    /// </summary>
    public static void GetFriendInfoResponse(FriendInfo friend, Action<FriendInfoResponse, bool> responseCallback, bool debug = false)
    {
        Server.SendPostRequest(ServerSaveRequests.GetFriendInfoRequest.GetGetFriendInfoRequest(friend.uid, The.paymentService.GetPartnerName()), delegate(WWWRequest request)
        {
            try
            {
                FriendInfoResponse response = WWWRequestEncoder.DecodeResponse<FriendInfoResponse>(request, FriendInfoResponse.Deserialize);
                if (response != null)
                {
                    if (response.livesAmount < Wealth.GetMaxLives())
                    {

                    }

                    gotAtLeastOneFriendInfo = true;


                }


                responseCallback(response, debug);
                Debug.Log("Received friend info response for friend info: " + friend);
                Debug.Log(response);

            }
            catch (ErrorException e) 
            {
                if (debug)
                {
                    BigConfirmPopup.ShowPopup("Failed to receive friend info: " + friend + " error:" + e);
                }
                Debug.LogError("Failed to receive friend info: " + friend + " error:" + e);
            }
        });
    }

    public static int GetFriendsCount()
    {
        if (ourFriends == null)
        {
            return 0;
        }

        return ourFriends.Count;
    }



    /// <summary>
    /// Builds the player's entry only when a payment service exists and the entry is still null. It
    /// reuses the roster entry if the server listed the player, and otherwise takes the name from
    /// the payment service. If no player info response is stored yet, it requests one, and the
    /// merge happens later in SetPlayerInfoResponse. Scores are refreshed on every call with a
    /// service. Without a service it returns whatever myFriendInfo holds, which may be null.
    /// </summary>
    public static FriendInfo GetMyInfo()
    {

        if (The.paymentService != null)
        {

            if (myFriendInfo == null)
            {
                string my_uid = Auth.GetClientUid();

                if (Friends.FriendExists(my_uid))
                {
                    // Shares the roster object, so later edits to myFriendInfo also change the
                    // roster entry.
                    myFriendInfo = Friends.GetFriendInfo(my_uid);
                }
                else
                {
                    myFriendInfo = new FriendInfo();
                    myFriendInfo.name = The.paymentService.GetClientName();
                    myFriendInfo.photo = string.Empty;
                    myFriendInfo.uid = my_uid;
                }

                myFriendInfo.CheckFriendInfoResponse();
                if (Friends.myPlayerInfoResponse == null)
                {
                    RequestMyPlayerInfoResponse();
                }
                else
                {
                    ConvertPlayerInfoResponseToFriendInfoResponce(myFriendInfo, Friends.myPlayerInfoResponse);
                }

            }

            // Only an empty string is replaced; a null name is left as it is.
            if (myFriendInfo.name == string.Empty)
            {
                myFriendInfo.name = "Player";
            }

            // FillMyScores dereferences myFriendInfo; on this path it has just been set or was
            // already non-null.
            FillMyScores();
        }

        if (myFriendInfo == null)
        {
            Debug.LogError("Returning null my friend info!");
            Debug.LogError("The.paymentService: " + The.paymentService);
        }

        return myFriendInfo;
    }

    /// <summary>
    /// Requires myFriendInfo to be non-null. Replaces the campaigns field with the current level
    /// scores, so the player's own scores come from local progress.
    /// </summary>
    public static void FillMyScores()
    {
        myFriendInfo.CheckFriendInfoResponse();
        myFriendInfo.friendInfoResponse.campaigns = ProgressLogic.GetAllLevelScores();
    }

    /// <summary>
    /// Does nothing for a null response. A null friendInfo with a response happens when a response
    /// is stored before GetMyInfo has run; a blank myFriendInfo is created so the response has
    /// something to fill.
    /// </summary>
    private static void ConvertPlayerInfoResponseToFriendInfoResponce(FriendInfo friendInfo, PlayerInfoResponse playerInfoResponse)
    {
        if (playerInfoResponse != null)
        {
            if (friendInfo == null)
            {
                myFriendInfo = new FriendInfo();
                myFriendInfo.name = string.Empty;
                myFriendInfo.photo = string.Empty;
                myFriendInfo.uid = string.Empty;
                friendInfo = myFriendInfo;
                Debug.LogError("Got empty friend info object, while converting player responce!");
            }
            
            // Server values only fill gaps. A photo or name already set and a nonzero rating are
            // never overwritten.
            if (string.IsNullOrEmpty(friendInfo.photo))
            {
                friendInfo.photo = playerInfoResponse.photo;
            }

            if (string.IsNullOrEmpty(friendInfo.name))
            {
                friendInfo.name = playerInfoResponse.nick;
            }

            // Called before friendInfoResponse is dereferenced, the same order FillMyScores uses.
            friendInfo.CheckFriendInfoResponse();

            if (friendInfo.friendInfoResponse.rating == 0)
            {
                friendInfo.friendInfoResponse.rating = playerInfoResponse.rating;
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown, null or empty uid.
    /// </summary>
    public static FriendInfo GetFriendInfo(string friendUid)
    {
        if (FriendExists(friendUid))
        {
            return ourFriends[friendUid];
        }

        return null;
    }
    /// <summary>
    /// A null or empty uid is logged and answered false, which also keeps null away from
    /// ContainsKey, where it would throw.
    /// </summary>
    public static bool FriendExists(string friendUid)
    {
        if (string.IsNullOrEmpty(friendUid))
        {
            Debug.LogError("checking for null friend uid existence");
            return false;
        }
        else if (ourFriends != null && ourFriends.ContainsKey(friendUid))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Requests the player's own info, replaces an empty nick with "Player", and stores the result
    /// through SetPlayerInfoResponse even when it is null. The optional callback runs after
    /// storing.
    /// </summary>
    public static void RequestMyPlayerInfoResponse(Action<PlayerInfoResponse> responseCallback = null)
    {
        var request = PlayerInfoRequest.GetPlayerInfoRequest();
        Server.SendPostRequest(request, delegate(WWWRequest www)
        {
            var response = WWWRequestEncoder.DecodeResponse<PlayerInfoResponse>(www, PlayerInfoResponse.Deserialize);
            if (response != null)
            {
                if (string.IsNullOrEmpty(response.nick))
                {
                    response.nick = "Player";
                }
            }
            SetPlayerInfoResponse(response);
            if (responseCallback != null)
            {
                responseCallback(response);
            }
        });
    }

    /// <summary>
    /// The comparison is by reference, so only a different object is stored and merged; storing
    /// null skips the merge, because the conversion ignores a null response.
    /// </summary>
    public static void SetPlayerInfoResponse(PlayerInfoResponse response)
    {
        if (Friends.myPlayerInfoResponse != response)
        {
            Friends.myPlayerInfoResponse = response;
            ConvertPlayerInfoResponseToFriendInfoResponce(Friends.myFriendInfo, Friends.myPlayerInfoResponse);
        }
    }


    private static AbstractRequest GetGetFriendsRequest()
    {
        GetFriendsRequest request = new GetFriendsRequest();
        return Server.WrapRequest(request);
    }


    /// <summary>
    /// A null decoded response leads to UpdateFriends(null), which clears the roster.
    /// </summary>
    public static void StartFriendsRequest() 
    {
        Server.SendPostRequest(GetGetFriendsRequest(), delegate(WWWRequest request)
        {
            try
            {
                GetFriendsResponse response = WWWRequestEncoder.DecodeResponse
                        <GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                UpdateFriends(response != null ? response.friends : null);
            }
            catch (Exception)
            {
                throw;
            }
            
        });
    }
    public static List<FriendInfo> GetInvitableFriends()
    {
        return The.paymentService.GetInvitableFriends();
    }

    /// <summary>
    /// A null list from the payment service counts as zero.
    /// </summary>
    public static int GetInvitableFriendsCount()
    {
        var invitableFriends = GetInvitableFriends();
        if (invitableFriends == null)
        {
            Debug.Log("No invitable friends found!");
            return 0;
        }

        return invitableFriends.Count;
    }

    public static void InviteFriendsSocialNetwork()
    {
        The.paymentService.InviteFriends(null);
    }

    public static void InviteFriendsFromList(List<FriendInfo> friendList)
    {
        The.paymentService.InviteFriends(friendList);
    }

    /// <summary>
    /// A PlayerPrefs value of 1 under "FakeFriends" turns friends on before the payment service is
    /// checked.
    /// </summary>
    public static bool IsFriendsSupported()
    {
        if (PlayerPrefs.GetInt("FakeFriends") == 1)
        {
            return true;
        }

        if (The.paymentService == null)
        {
            return false;
        }

        return The.paymentService.IsFriendsSupported();
    }

    /// <summary>
    /// Counts over the snapshot from GetFriends, so roster changes during the loop cannot break the
    /// enumeration.
    /// </summary>
    public static int GetGiftableFriendsCount()
    {
        var count = 0;
        foreach (var friend in GetFriends())
        {
            if (friend.CanGiftBeReceived())
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns a new list on every call, so callers can sort or change it without touching the
    /// roster; the FriendInfo objects themselves are shared.
    /// </summary>
    public static List<FriendInfo> GetFriends()
    {
        if (ourFriends == null)
        {
            return new List<FriendInfo>();
        }
        return new List<FriendInfo>(ourFriends.Values);
    }
    

    /// <summary>
    /// Forwards to the payment service; the GIFT type also triggers the LIFE special sale zone.
    /// </summary>
    public static void GiveGiftRequest(List<FriendInfo> friends, GiftType giftType, string data = "", bool notifyPaymentService = false, System.Action onRequestCompleted = null)
    {
        The.paymentService.GiveGiftRequest(friends, giftType, data, notifyPaymentService, onRequestCompleted);
        if (giftType == GiftType.GIFT)
        {
            SpecialSaleManager.Trigger(SpecialSaleZone.LIFE);
        }

        InviteEventButton.SyncAll();
    }

    public static void AcceptGiftRequest(List<FriendInfo> friends, string id)
    {
        Debug.Log("Accepting gift request with id: " + id);
        // Sent without a response callback, so the result of the accept is not handled here.
        Server.SendPostRequest(GiftRequest.GetGiftRequest(friends, GiftType.ACCEPT, id));
    }

    public static void AcceptItemRequest(List<FriendInfo> friends, string id)
    {
        Debug.Log("Accepting item request with id: " + id);
        Server.SendPostRequest(GiftRequest.GetGiftRequest(friends, GiftType.ITEM_RESPONSE, id));
    }
    
    public static void RejectGiftRequest(List<FriendInfo> friends, string id)
    {
        Debug.Log("Rejecting gift request with id: " + id);
        Server.SendPostRequest(GiftRequest.GetGiftRequest(friends, GiftType.REJECT, id));
    }

    /// <summary>
    /// Appends to the end of the queue and opens the gifts popup right away.
    /// </summary>
    public static void AddGifts(List<GiftResponse> gifts)
    {
        currentGifts.AddRange(gifts);
        Integration.ShowGiftsAndBonusesPopup();
    }

    
    /// <summary>
    /// Works like RequestMyPlayerInfoResponse, but an empty nick gets a generated name and the
    /// result goes to myPlayerInfo, not myPlayerInfoResponse, so myFriendInfo is not updated.
    /// </summary>
    public static void RequestPlayerInfo(Action<PlayerInfoResponse> responseCallback = null)
    {
        var request = PlayerInfoRequest.GetPlayerInfoRequest();
        Server.SendPostRequest(request, delegate(WWWRequest www)
        {
            var response = WWWRequestEncoder.DecodeResponse<PlayerInfoResponse>(www, PlayerInfoResponse.Deserialize);
            Debug.Log("Got RequestPlayerInfo");
            Debug.Log(response);
            if (response != null && string.IsNullOrEmpty(response.nick))
            {
                response.nick = LanguageUtils.GenerateMyName();
            }
            SetPlayerInfo(response);
            if (responseCallback != null)
            {
                responseCallback(response);
            }
        });
    }

    /// <summary>
    /// Separate from myPlayerInfoResponse and written only through the SetPlayerInfo overloads.
    /// </summary>
    private static PlayerInfoResponse myPlayerInfo;
    
    public static void SetPlayerInfo(PlayerInfoResponse response)
    {
        if (myPlayerInfo != response)
        {
            myPlayerInfo = response;
        }
    }

    /// <summary>
    /// Changes the nick in place when a response exists, otherwise stores a new response with only
    /// the nick set.
    /// </summary>
    public static void SetPlayerInfo(PrefsString playerName)
    {
        if (myPlayerInfo != null)
        {
            myPlayerInfo.nick = playerName;
            // This is the same object, so the setter's reference check finds no change and does
            // nothing more.
            SetPlayerInfo(myPlayerInfo);
        }
        else
        {
            SetPlayerInfo(new PlayerInfoResponse(){
                nick = playerName
            });
        }
    }

    public static int GiftCount()
    {
        if (currentGifts == null)
        {
            Debug.LogError("No current gifts found!");
            return 0;
        }

        return currentGifts.Count;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException on an empty queue, so check GiftCount first.
    /// </summary>
    public static GiftResponse GetFirstGift()
    {
        return currentGifts[0];
    }

    public static void RemoveFirstGift()
    {
        currentGifts.RemoveAt(0);
    }

    public static bool CanInvite(string uid)
    {
        return The.progress.CanInvite(uid);
    }


    /// <summary>
    /// Appends the uid to the JSON array in prefs without checking for duplicates, so the same uid
    /// can be stored more than once; the change is saved at once.
    /// </summary>
    public static void AddFriendKey(string uid)
    {

        string json = Prefs.GetString(PrefsKind.FriendsKeys, string.Empty);
        JSONArray array;
        if (string.IsNullOrEmpty(json))
        {
            array = new JSONArray();
        }
        else
        {
            array = JSONArray.Parse(json);
        }

        array.Add(new JSONValue(uid));

        Prefs.SetString(PrefsKind.FriendsKeys, array.ToString());
        Prefs.Save();
    }

    public static void ClearFriendsKeys()
    {
        Prefs.DeleteKey(PrefsKind.FriendsKeys);
        Prefs.Save();
    }

    public static List<string> GetFriendsKeys()
    {
        string json = Prefs.GetString(PrefsKind.FriendsKeys, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return new List<string>();
        }

        JSONArray array = JSONArray.Parse(json);
        List<string> list = new List<string>();
        foreach (var item in array)
        {
            list.Add(item.Str);
        }

        return list;
    }

    /// <summary>
    /// Resolves the stored uids in their saved order. Uids not in the roster are skipped, and a uid
    /// stored twice gives two entries.
    /// </summary>
    public static List<FriendInfo> ListFriendsKeys()
    {
        var keys = GetFriendsKeys();
        var list = new List<FriendInfo>();
        foreach (var key in keys)
        {
            FriendInfo value;
            if (ourFriends.TryGetValue(key, out value))
            {
                list.Add(value);
            }
        }

        return list;
    }



    /// <summary>
    /// True as soon as any friend can make this request; false for an empty roster.
    /// </summary>
    public static bool CanRequest(GiftType giftType)
    {
        foreach (var friend in GetFriends()) 
        {
            if (friend.CanRequest(giftType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the smallest request timer among friends, the soonest any friend becomes available.
    /// Example: timers 30, 5 and 120 give 5. An empty roster gives 0.
    /// </summary>
    public static float GetDelayTillNextRequest(GiftType giftType)
    {
        var friendsList = GetFriends();
        if (friendsList.Count > 0)
        {
            return friendsList.Min(x => x.GetRequestTypeTimer(giftType));
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// Keyed by uid, so each friend appears once. Sorting only changes the order in which friends
    /// are checked and inserted.
    /// </summary>
    public static Dictionary<string, FriendInfo> GetFriendsCanRequest(GiftType giftType, bool sort = false)
    {
        Dictionary<string, FriendInfo> friendsCanRequest = new Dictionary<string, FriendInfo>();
        var allFriendsList = GetFriends();
        if (sort)
        {
            allFriendsList = new List<FriendInfo>(allFriendsList);
            allFriendsList.Sort(new FriendPriorityComparable());
        }
        foreach (var friend in allFriendsList) 
        {
            if (friend.CanRequest(giftType))
            {
                Debug.Log("Can ask friend:" + friend + " type:" + giftType);
                friendsCanRequest[friend.uid] = friend;
            }
        }
        return friendsCanRequest;
    }

    /// <summary>
    /// Offline friends sort before online ones, and online friends without data before those with
    /// data. Among online friends with data, more lives sort earlier. Example: A online with 2
    /// lives, B online with 5, C offline: List.Sort gives C, B, A.
    /// </summary>
    public class FriendPriorityComparable : IComparer<FriendInfo>
    {
        public int Compare(FriendInfo x, FriendInfo y)
        {
            if (x.online && y.online)
            {
                if (x.friendInfoResponse != null && y.friendInfoResponse != null)
                {
                    if (x.friendInfoResponse.livesAmount < y.friendInfoResponse.livesAmount)
                    {
                        return 1;
                    }
                    else if (x.friendInfoResponse.livesAmount == y.friendInfoResponse.livesAmount)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (x.friendInfoResponse != null)
                {
                    return 1;
                }
                else if (y.friendInfoResponse != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (x.online)
            {
                return 1;
            }
            else if (y.online)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

    }

    /// <summary>
    /// Builds the send action, then either shows a confirmation popup that runs it on yes, or runs
    /// it at once when confirmations are off. With an empty list and confirmations on, the
    /// multiple-friends text is shown (count 0 is not 1), and confirming then shows the PickFriend
    /// popup.
    /// </summary>
    public static void RequestGifts(List<FriendInfo> checkedFriends, GiftType giftType, Action onGiveGiftRequestCompleted = null, string data = "")
    {
        Debug.Log("Request gifts");

        Action onConfirm = delegate
        {
            if (checkedFriends.Count > 0)
            { 
                Friends.GiveGiftRequest(checkedFriends, giftType, data, onRequestCompleted: onGiveGiftRequestCompleted);
                Debug.Log("onGiveGiftRequestCompleted");
            }
            else
            {
                SmallItemPopup.ShowPopup(Icons.Gift, Localization.Get("PickFriend"));
            }
        };

        if (The.config.HasFlag(Flag.HasGiftConfirmations))
        {
            if (checkedFriends.Count == 1)
            {
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Gift), Localization.Get("PopupTitleConfirm"), 
                                         string.Format(Localization.Get("RequestConfirmPopupOneFriend"), checkedFriends[0].GetFullName()),
                                         Localization.Get("ConfirmButtonYes"), onConfirm, Localization.Get("ConfirmButtonCancel"));
            }
            else
            {
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Gift), Localization.Get("PopupTitleConfirm"), 
                                         Localization.Get("RequestConfirmPopupMultipleFriends"),
                                         Localization.Get("ConfirmButtonYes"), onConfirm, Localization.Get("ConfirmButtonCancel"));
            }
        }
        else
        {
            if (onConfirm != null)
            {
                onConfirm();
            }
        }
    }

    /// <summary>
    /// Three-way gate on Auth. If gifts can be sent now, the player confirms, LIFE gifts are sent,
    /// and close runs after. If they can be sent but not yet, the timer popup is shown. Otherwise
    /// the invite popup is shown. In both popup cases close is passed on. An empty list shows the
    /// pick-a-friend popup with no confirmation.
    /// </summary>
    public static void SendGifts(List<FriendInfo> checkedFriends, Action close, Action onGiveGiftRequest = null)
    {
            if (Auth.CanGiftsBeSentNow())
            {
                if (checkedFriends.Count > 0)
                {
                    ConfirmSendGiftAction(checkedFriends, delegate
                          {
                            
                            Friends.GiveGiftRequest(checkedFriends, GiftType.LIFE, onRequestCompleted: onGiveGiftRequest);
                            if (close != null)
                            {
                                close();
                            }
                        });
                }
                else
                {
                    PickAFriendPopup.ShowPopup();
                }
            }
            else if (Auth.CanGiftsBeSentInGeneral())
            {
                GiftNotSentTimerPopup.ShowPopup(close);
            }
            else
            {
                GiftNotSentInvitePopup.ShowPopup(close);
            }
    }
    
    /// <summary>
    /// Same pattern as RequestGifts with send wording: sendGifts runs only on confirm when the flag
    /// is set, and right away otherwise.
    /// </summary>
    private static void ConfirmSendGiftAction(List<FriendInfo> friendList, Action sendGifts)
    {
        Debug.Log("ConfirmSendGiftAction");
        var enableSmallConfirms = The.config.HasFlag(Flag.HasGiftConfirmations);
        if (enableSmallConfirms)
        {
            if (friendList.Count == 1)
            {
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Gift), Localization.Get("PopupTitleConfirm"), string.Format(Localization.Get("SendLifeConfirmPopupOneFriend"), friendList[0].GetFullName()),
                                         Localization.Get("ConfirmButtonSend"), sendGifts, Localization.Get("ConfirmButtonCancel"));
            }
            else
            {
                SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Gift), Localization.Get("PopupTitleConfirm"), Localization.Get("SendLifeConfirmPopupMultipleFriends"),
                                         Localization.Get("ConfirmButtonSend"), sendGifts, Localization.Get("ConfirmButtonCancel"));
            }
        }
        else
        {
            if (sendGifts != null)
            {
                sendGifts();
            }
        }
    }

    /// <summary>
    /// Opens the leaderboard for the highest unlocked level and campaign, or logs an error when
    /// leaderboards are disabled or no level is found.
    /// </summary>
    public static void ShowMaxLevelLeaderboardsPopup()
    {
        if (Integration.EnabledLeaderboards())
        {
            var maxUnlockedLevelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
            if (maxUnlockedLevelAndCampaign != null)
            {
                Integration.ShowLeaderboard(maxUnlockedLevelAndCampaign.campaign, maxUnlockedLevelAndCampaign.levelIndex);
            }
            else
            {
                Debug.LogError("No max unlocked level found!");
            }
        }
        else
        {
            Debug.LogError("Leaderboards disabled/Friends disabled/Login disabled");
        }
    }
}
