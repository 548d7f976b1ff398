/*
 * Builds a scrollable leaderboard of the player and their friends for one level, and ranks them.
 * SetLevelConfig stores the level and calls AddPlayers, which clears the panel and adds the
 * player. It then adds either every fake friend at once or the friends matched in a server reply.
 * Each added entry gets a FriendScore widget and triggers RearrangeButtons, which sorts and lays
 * out the widgets and, once friendsLeftToLoad reaches zero, numbers places from 1. Static caches
 * keep each uid's last score and place per campaign and level across panel rebuilds, so earlier
 * values can be read before new ones overwrite them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;
using Boomlagoon.JSON;

public class FriendsScores : MonoBehaviour
{
	/// <summary>
	/// Reset to zero in AddPlayers and raised once per entry in AddFriendToList; static, so shared
	/// by every instance.
	/// </summary>
	private static int friendScoresButtonCount = 0;

	public FriendScore friendScorePrefab;

	public UIScrollView friendListPanel;
	
	/// <summary>
	/// Chooses the layout axis in GetPosition: true stacks entries downward, false lays them out to
	/// the right.
	/// </summary>
	public bool vertical = true;
	/// <summary>
	/// Spacing in local units between consecutive slots; see GetPosition.
	/// </summary>
	public int friendsDistance = 130;
	/// <summary>
	/// Only matters when moveInviteButtonToScrollView is set: puts the invite button in the first
	/// slot rather than after the last entry.
	/// </summary>
	public bool InviteButtonAtBeginning = true;

	public GameObject loadingFriends;
	/// <summary>
	/// Supplies the campaign and level index that every score, place and sort lookup is keyed by;
	/// set in SetLevelConfig before AddPlayers runs.
	/// </summary>
	private LevelConfigAbstract levelConfig;

	public UILabel noFriendsLabel;

	public InviteButtons inviteButtons;
	public bool moveInviteButtonToScrollView;

	/// <summary>
	/// Rebuilt in AddPlayers. friendsScoresOnPanel below is cleared there too, and its old entries
	/// are destroyed.
	/// </summary>
	private Dictionary<string, FriendInfo> friendInfosOnPanel = new Dictionary<string, FriendInfo>();
	//not sorted
	private Dictionary<string, FriendScore> friendsScoresOnPanel = new Dictionary<string, FriendScore>();
		
	/// <summary>
	/// The local player's info, compared by uid to mark their own widget and to log their place.
	/// </summary>
	private FriendInfo myInfo;

	/// <summary>
	/// Friends still expected; decremented per friend in AddToFriendsPanel and forced to zero after
	/// the server reply. Places are assigned only when it is zero.
	/// </summary>
	private int friendsLeftToLoad;

	public void InviteFriends(){
		Debug.Log("Inviting friends - showing popup!");
		InviteFriendsPopup.ShowPopup();
	}

	internal void SetLevelConfig(LevelConfigAbstract newlevelConfig)
	{
		if (inviteButtons!=null){
			// Wires the invite button to InviteFriends each time a level is set.
			inviteButtons.SyncInviteButton(new EventDelegate.Callback(InviteFriends));
		}else{
			Debug.LogWarning("No inviteButtons found!");
		}


		levelConfig = newlevelConfig;
		
		AddPlayers();		
	}

	void AddPlayers()
	{
		friendInfosOnPanel = new Dictionary<string, FriendInfo>();
		// Widgets from the previous level are destroyed before their dictionary is cleared, so the
		// rebuild starts from an empty panel.
		foreach (FriendScore oldScore in friendsScoresOnPanel.Values){
			if (oldScore != null){
				NGUITools.Destroy(oldScore.gameObject);
			}
		}
		friendsScoresOnPanel.Clear();
		friendScoresButtonCount = 0;

		if (noFriendsLabel != null){
			NGUITools.SetActiveSelf(noFriendsLabel.gameObject, false);
		}

		// The loading indicator is preferred; the no-friends label is shown instead only when
		// there is no indicator. RearrangeButtons later hides the indicator and sets the label
		// from the entry count.
		if (loadingFriends != null)
		{
			NGUITools.SetActiveSelf(loadingFriends, true);
		}else if (noFriendsLabel != null){
			NGUITools.SetActiveSelf(noFriendsLabel.gameObject, true);
		}


		// Without progress data nothing is added and the indicator stays as set above.
		if (The.progress == null)
		{

		}
		else
		{
			if (Friends.IsFriendsSupported()){
				myInfo = Friends.GetMyInfo();
				int currentScore = ProgressLogic.GetScore(myInfo, levelConfig);
				// Read from the static cache before AddFriendToList calls SaveScore, so it still
				// holds the value from the last time this level was shown; it is only logged.
				int previousScore = GetScore(myInfo, levelConfig);

				Debug.Log("My player score:" + currentScore);
				Debug.Log("My previous player score:" + previousScore);

				friendsLeftToLoad = Friends.GetFriendsCount();
				Debug.Log("trying to add " + friendsLeftToLoad + " friends on scores");


				// The player gets an entry only with a positive score; friends follow the same
				// rule in AddToFriendsPanel.
				if (currentScore>0){
					AddFriendToList(myInfo,currentScore);
				}


				if (friendsLeftToLoad > 0){

					// Fake friends already carry their responses, so they are added directly with
					// no request; each call decrements friendsLeftToLoad.
					if (The.setup.fakeFriends){

						foreach (FriendInfo friend in Friends.GetFriends()){
							AddToFriendsPanel(friend.friendInfoResponse, friend);
						}

					}else{

					
					int currentIndex = levelConfig.levelParameters.index;
					Campaign campaign = levelConfig.levelParameters.campaign;

					// The reply is handled in this callback, after AddPlayers has returned.
					Server.SendPostRequest(LevelFriendScoresRequest.CreateRequest(campaign, currentIndex),
					                       delegate(WWWRequest request) {

						LevelFriendScoresResponse response = WWWRequestEncoder.DecodeResponse<LevelFriendScoresResponse>(request, LevelFriendScoresResponse.Deserialize);
						if (response!=null && response.scores!=null){
							// Each returned uid and score pair is matched against the friend list;
							// a matching friend gets the score recorded before it is added, and
							// unmatched uids are skipped.
							foreach (System.Collections.Generic.KeyValuePair<string,int> item in response.scores){
								foreach (FriendInfo thisFriend in Friends.GetFriends()){
									if (thisFriend.uid == item.Key){
										thisFriend.AddScore(levelConfig.levelParameters.campaign, levelConfig.levelParameters.index, item.Value);
										AddToFriendsPanel(thisFriend.friendInfoResponse, thisFriend);
									}
								}
							}
						}
						// Forced to zero because the reply may cover fewer friends than the count
						// taken above; the RearrangeButtons call that follows then assigns places,
						// and it runs even when the response is null.
						friendsLeftToLoad = 0;
						RearrangeButtons();
					});

					}
				}else{
					// With no friends to wait for, layout and placing run once for whatever entry
					// the player has.
					RearrangeButtons();
				}


			}

		}
	}

	void AddToFriendsPanel( FriendInfoResponse response, FriendInfo thisFriendInfo){
		// An entry without a uid cannot be keyed, so it is logged and dropped.
		if (thisFriendInfo.uid==null || thisFriendInfo.uid == ""){
			Debug.LogError("FriendInfo uid is null or empty while AddToFriendsPanel!");
			Debug.LogError(thisFriendInfo);
			Debug.LogError(response);
			Debug.LogError(levelConfig);
			return;
		}

		int currentScore = ProgressLogic.GetScore(thisFriendInfo, levelConfig);
		
		// Counted whether or not the friend gets an entry.
		friendsLeftToLoad--;				
		
		Debug.Log("--"+friendsLeftToLoad);

		// Friends with a zero score get no entry; if that was the last friend, layout runs here,
		// since AddFriendToList, which otherwise triggers it, is skipped.
		if (currentScore>0){
			AddFriendToList(thisFriendInfo,currentScore);
		}else if (friendsLeftToLoad == 0)
		{
			RearrangeButtons();
		
		}
	}


	void AddFriendToList(FriendInfo thisFriendInfo, int playerScore)
	{		
		if (thisFriendInfo.uid==null || thisFriendInfo.uid == ""){
			Debug.LogError("FriendInfo uid is null or empty while AddFriendToList: "+playerScore);
			Debug.LogError(thisFriendInfo);
			Debug.LogError(levelConfig);
			return;
		}
		
		if (GetFriendScorePrefab()==null
		    || friendListPanel == null)
		{
			Debug.LogWarning("No friend score prefab found!!");
			return;
		}
		
		// Both dictionaries are keyed by uid, so a repeated friend updates its existing widget
		// instead of creating a second one.
		if (!friendInfosOnPanel.ContainsKey(thisFriendInfo.uid)){
			friendInfosOnPanel.Add(thisFriendInfo.uid, thisFriendInfo);
		}else{
			Debug.Log("Sorted friend list already contains key"+thisFriendInfo.GetFullName());
		}
		
		FriendScore b;
		
		if (!friendsScoresOnPanel.ContainsKey(thisFriendInfo.uid)){
			
			b=NGUITools.AddChild(friendListPanel.gameObject, GetFriendScorePrefab()).GetComponent<FriendScore>();
			friendsScoresOnPanel.Add(thisFriendInfo.uid, b);
			
		}else{
			Debug.LogWarning("Friend list on panel already contains value"+thisFriendInfo.GetFullName());
			b = friendsScoresOnPanel[thisFriendInfo.uid];
		}
		
		// Copies the friend's response score into the static cache read later by GetScore.
		SaveScore(thisFriendInfo, levelConfig);
		
		b.SetFriendInfo(thisFriendInfo);
		
		// Lets dragging the widget scroll this panel.
		b.dragScroll.scrollView = friendListPanel;

		b.SetScore(playerScore);

		if (thisFriendInfo.uid == myInfo.uid){
			b.SetMe();
		}

		// Relayout after every addition keeps the list sorted while replies arrive; UpdatePosition
		// and ResetPosition then refresh the scroll view for the new content.
		RearrangeButtons();

		b.dragScroll.scrollView.UpdatePosition();
		b.dragScroll.scrollView.ResetPosition();

		friendScoresButtonCount++;
	}

	GameObject GetFriendScorePrefab(){
		// The prefab set on this component takes precedence; otherwise the shared one from
		// GuiSettings is used.
		if (friendScorePrefab!=null){
			return friendScorePrefab.gameObject;
		}
		return GuiSettings.GetFriendScorePrefab();
	}


	/// <summary>
	/// Maps a slot index to a local position; with friendsDistance 130, slot 2 is y = -260 when
	/// vertical and x = 260 otherwise.
	/// </summary>
	Vector3 GetPosition(int i)
	{
		if (vertical){
			return new Vector3(0f,-i * friendsDistance,0f);					
		}else{
			return new Vector3(i * friendsDistance,0f,0f);					
		}
	}

	/// <summary>
	/// Orders friends by their score for one campaign and level, as found in friendInfoResponse.
	/// </summary>
	public class FriendComparable : IComparer<FriendInfo>
	{
		public Campaign currentCampaign;
		public int currentLevelIndex;

		public FriendComparable(Campaign currentCampaign, int currentLevelIndex)
		{
			this.currentCampaign = currentCampaign;
			this.currentLevelIndex = currentLevelIndex;
		}

		/// <summary>
		/// Friends with no score for the level compare as smaller and so sort first; scored friends
		/// sort by descending score, e.g. x at 500 and y at 800 returns 300, putting y ahead.
		/// </summary>
		public int Compare(FriendInfo x, FriendInfo y)
		{
			bool xHasScore = x.friendInfoResponse != null &&
				x.friendInfoResponse.campaigns != null &&
					x.friendInfoResponse.campaigns.levels!=null &&
						x.friendInfoResponse.campaigns.levels.ContainsKey(currentCampaign) &&
							x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores!=null &&
								x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey(currentLevelIndex);
			bool yHasScore = y.friendInfoResponse != null &&
				y.friendInfoResponse.campaigns != null &&
					y.friendInfoResponse.campaigns.levels!=null &&
						y.friendInfoResponse.campaigns.levels.ContainsKey(currentCampaign) &&
							y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores!=null &&
								y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey(currentLevelIndex);

			if (!xHasScore && !yHasScore){
				return 0;
			}else if (!xHasScore){
				return -1;
			}else if (!yHasScore){
				return 1;
			}else{
				return y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[currentLevelIndex] - x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[currentLevelIndex];
			}
		}
	}

	/// <summary>
	/// Assigns slots in order: the invite button first if configured, then each sorted friend that
	/// has a widget, then the invite button if it goes last. Friends without a widget take no slot.
	/// </summary>
	void RearrangeButtons()
	{
		Debug.Log("Rearange friends:"+friendsLeftToLoad);
		int buttonsCreated = 0;

		if (InviteButtonAtBeginning && moveInviteButtonToScrollView){			
			inviteButtons.SetButtonPositionAndEnable(GetPosition(buttonsCreated));	
			buttonsCreated++;
		}

		List<FriendInfo> sortedFriends = new List<FriendInfo>(friendInfosOnPanel.Values);
		sortedFriends.Sort(new FriendComparable(levelConfig.levelParameters.campaign, levelConfig.levelParameters.index));


		foreach (FriendInfo thisFriendInfo in sortedFriends){

			FriendScore score;
			if (friendsScoresOnPanel.TryGetValue(thisFriendInfo.uid, out score)){
				if (score!=null){
					score.gameObject.transform.localPosition = GetPosition(buttonsCreated);
					buttonsCreated++;
				}
			}



		}
			
		if (!InviteButtonAtBeginning && moveInviteButtonToScrollView){
			inviteButtons.SetButtonPositionAndEnable(GetPosition(buttonsCreated));	
			buttonsCreated++;
		}

		if (noFriendsLabel!=null){
			// Visibility follows the number of friend infos, not the number of placed widgets.
			if(sortedFriends.Count > 0){
				NGUITools.SetActiveSelf(noFriendsLabel.gameObject, false);
			}else{
				NGUITools.SetActiveSelf(noFriendsLabel.gameObject, true);
			}
		}else{
			Debug.LogWarning("noFriendsLabel found for friends scores! Using old diff-popup-selector?");
		}

		if (loadingFriends != null)
		{
			NGUITools.SetActiveSelf(loadingFriends, false);
		}


		// Places are numbered 1, 2, ... in sorted order, counting every sorted friend, and are
		// saved and shown on widgets only once no friend is pending.
		if (friendsLeftToLoad == 0){

			Debug.Log("Setting places");
			int count = 0;
			foreach (FriendInfo thisFriendInfo in sortedFriends)
			{
				Debug.Log("Friend:"+thisFriendInfo);
				count++;
				if (thisFriendInfo.uid == myInfo.uid)
				{
					// Read before SavePlace below, so this logs the place saved the previous time
					// this level was ranked.
					int place = GetPlace(thisFriendInfo, levelConfig);
					Debug.Log("All friends loaded! My place: " + place + " => " + count);
				}

				SavePlace(thisFriendInfo, levelConfig, count);

				FriendScore resultScore;
				if(friendsScoresOnPanel.TryGetValue(thisFriendInfo.uid, out resultScore)){
					resultScore.SetPlace(count);
				}
			}

			AnimatePlace();
			
		}
	}

	/// <summary>
	/// Only logs the place just saved for the player.
	/// </summary>
	void AnimatePlace() {
		Debug.Log("My new place is: " + GetPlace(myInfo, levelConfig));
	}

	/// <summary>
	/// Static caches keyed by uid, then campaign, then level index; they outlive any single panel
	/// and are read back by GetScore and GetPlace.
	/// </summary>
	static Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>> scores = new Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>>();
	static Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>> places = new Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>>();

	static void SavePlace(FriendInfo friendInfo, LevelConfigAbstract levelConfig, int place)
	{
		Debug.Log("Saving place for "+friendInfo+" "+place);
		// Without a level there is no key, so nothing is stored.
		if (levelConfig == null)
			return;

		int levelIndex = levelConfig.levelParameters.index;
		Campaign currentCampaign = levelConfig.levelParameters.campaign;

		if (!places.ContainsKey(friendInfo.uid))
			places.Add(friendInfo.uid, new Dictionary<Campaign, Dictionary<int, int>>());
		if (!places[friendInfo.uid].ContainsKey(currentCampaign))
			places[friendInfo.uid].Add(currentCampaign, new Dictionary<int, int>());
		if (!places[friendInfo.uid][currentCampaign].ContainsKey(levelIndex))
			places[friendInfo.uid][currentCampaign].Add(levelIndex, 0);
		
		// Overwrites any earlier place; the zero added above only creates the key.
		places[friendInfo.uid][currentCampaign][levelIndex] = place;
	}


	/// <summary>
	/// Returns 0 when the level, info or uid is missing or nothing was saved; saved places start at
	/// 1, so 0 means none.
	/// </summary>
	static int GetPlace(FriendInfo friendInfo, LevelConfigAbstract levelConfig)
	{
		if (levelConfig == null)
			return 0;
		
		int levelIndex = levelConfig.levelParameters.index;
		Campaign currentCampaign = levelConfig.levelParameters.campaign;
		
		if (friendInfo != null &&
			friendInfo.uid != null &&
			places.ContainsKey(friendInfo.uid) &&
		    places[friendInfo.uid].ContainsKey(currentCampaign) &&
		    places[friendInfo.uid][currentCampaign].ContainsKey(levelIndex))
		{
			int p = places[friendInfo.uid][currentCampaign][levelIndex];

			Debug.Log("Place for "+friendInfo+" is "+p);

			return p;
		}
		
		return 0;
	}
	
	static void SaveScore(FriendInfo friendInfo, LevelConfigAbstract levelConfig)
	{
		if (levelConfig == null)
			return;
		
		int levelIndex = levelConfig.levelParameters.index;
		Campaign currentCampaign = levelConfig.levelParameters.campaign;
		
		// Stores only when the response holds a score for this exact level; otherwise any cached
		// value is left as it is.
		if (friendInfo.friendInfoResponse != null
		    && friendInfo.friendInfoResponse.campaigns!=null
		    && friendInfo.friendInfoResponse.campaigns.levels!=null
		    && friendInfo.friendInfoResponse.campaigns.levels.ContainsKey(currentCampaign)
		    && friendInfo.friendInfoResponse.campaigns.levels[currentCampaign].levelScores!=null
		    && friendInfo.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey(levelIndex))
		{
			if (!scores.ContainsKey(friendInfo.uid))
				scores.Add(friendInfo.uid, new Dictionary<Campaign, Dictionary<int, int>>());
			if (!scores[friendInfo.uid].ContainsKey(currentCampaign))
				scores[friendInfo.uid].Add(currentCampaign, new Dictionary<int, int>());
			if (!scores[friendInfo.uid][currentCampaign].ContainsKey(levelIndex))
				scores[friendInfo.uid][currentCampaign].Add(levelIndex, 0);

			scores[friendInfo.uid][currentCampaign][levelIndex]=friendInfo.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[levelIndex];
		}
	}
	
	/// <summary>
	/// Returns 0 for a null info or level, an empty uid, or a score that was never cached.
	/// </summary>
	static int GetScore(FriendInfo friendInfo, LevelConfigAbstract levelConfig)
	{
		if (friendInfo == null){
			Debug.LogWarning("Friend info is null!");
			return 0;
		}
		
		if (levelConfig == null)
			return 0;
		
		string uid = friendInfo.uid;

		if (uid==null || uid == ""){
			Debug.LogError("FriendInfo uid is null or empty while GetScore!");
			Debug.LogError(friendInfo);
			Debug.LogError(levelConfig);
			return 0;
		}
		
		int levelIndex = levelConfig.levelParameters.index;
		Campaign currentCampaign = levelConfig.levelParameters.campaign;
		
		if (scores.ContainsKey(uid)
		    && scores[uid].ContainsKey(currentCampaign)
		    && scores[uid][currentCampaign].ContainsKey(levelIndex))
		{
			return scores[uid][currentCampaign][levelIndex];
		}
		
		return 0;
	}
}
