/*
 * Puts a Kakao login and social layer in front of a wrapped payment service. On device, Init
 * starts the native extension and then chains callbacks: check authorization, log in if needed,
 * fetch the local user, then run the server auth coroutine. In the editor it uses a random user id
 * stored in prefs, fixed test data and an immediate auth instead. After auth, OnAuthorized syncs
 * the player's profile and Kakao friends with the game server. Invites and gift requests go out as
 * Kakao link messages, and logout, unregister or a failed login hand The.paymentService back to
 * the wrapped service and destroy this component.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class KakaoPaymentServiceUnity : ProxyPaymentService
{
	/// <summary>
	/// Raised by UpdateMessagesBlockedByKakao after the message-blocked flag is re-read from the
	/// Kakao local user.
	/// </summary>
	public static OnChangeBlockedMessagesState onChangeBlockedMessagesState;

	/// <summary>
	/// Java class whose static methods CallSdkApiAvocado invokes by name through JNI.
	/// </summary>
	private const string SDK_AVOCADO_CLASS = "com.dalderio.avocado.AvocadoAdapter";

	/// <summary>
	/// Static, and within this class assigned only by the editor branch of Init, as a JSON object
	/// with the current uid spliced in unquoted.
	/// </summary>
	public static string userData = null;
	/// <summary>
	/// Empty until a user is known; CanPlay, GetClientId and the auth request all read it.
	/// </summary>
	public string uid;
	public bool messagesBlocked;

	private string nickName;
	private string profileImageUrl;
	private string countryIso;
	private string hashedTalkUserId;

	/// <summary>
	/// Filled by the editor branch of Init and by the friends callback in OnAuthorized.
	/// GetInvitableFriends returns this same list, not a copy.
	/// </summary>
	private List<FriendInfo> invitableFriends = new List<FriendInfo>();

	#region Friend templates

	/// <summary>
	/// Template identifiers passed as the first argument of SendLinkMessage: the invite template in
	/// InviteFriend, and the life, life-request and key-request templates in NotifyRequestType for
	/// LIFE, GIFT and UNLOCK.
	/// </summary>
	private const string TemplateInvite = "3346";
	private const string TemplateSendLife = "3349";
	private const string TemplateRequestLife = "3347";
	private const string TemplateRequestKey = "3348";

	#endregion

	public KakaoPaymentServiceUnity()
	{
	}

	public override PartnerKind GetCurrentPartnerKind()
	{
		return PartnerKind.Kakao;
	}

	public override bool AllowOffline()
	{
		return false;
	}

	public override float GetAuthTimeout()
	{
		return 9999;
	}

	public override bool CanPlay()
	{
		// Playable as soon as any non-empty uid is set, whether from prefs in the editor or from
		// the Kakao local user on device.
		return !string.IsNullOrEmpty(uid);
	}

	public override AuthRequest GetAuthRequest()
	{
		// When auth is disabled no request is built, and callers receive null.
		if (!global::Auth.IsAuthEnabled())
			return null;
		Hashtable data = new Hashtable { { "blockRequests", false } };
		// The device auth request pairs the uid with the provider tag "KAKAO" and a JSON body
		// whose only key, blockRequests, is false.
		return new DeviceAuthRequest(uid, "KAKAO", JSON.JsonEncode(data));
	}

	public override bool CanLoginWithKakao()
	{
		return false;
	}

	public override string GetClientId()
	{
		return uid;
	}

	public override string GetClientIdToDisplay()
	{
		return uid;
	}

	public override bool CanLoginWithGoogle()
	{
		return false;
	}

	public override bool CanLoginWithFacebook()
	{
		return false;
	}

	public override bool CanLoginWith(PartnerKind kind)
	{
		return false;
	}

	/// <summary>
	/// Init kakao by userid
	/// </summary>
	/// <param name="userid">Userid from Authorization system</param>
	public override void Init(string userid)
	{
		// The base Init runs first so shared state is ready before this service starts its own
		// login chain.
		base.Init(userid);
		// In the Kakao build this service wraps a new store, started here; a Kakao login in another
		// build wraps that build's store, already started.
		if (The.partnerSetup.partner == PartnerKind.Kakao)
		{
			paymentService.Init(userid);
		}

		Debug.Log("Kakao init");

		if (Application.isEditor)
		{
			// A stored value of 0 means no debug id exists yet. Random.Range with int arguments
			// excludes the upper bound, so a new id falls in 1 to 9999998, for example 4821
			// becomes uid "4821".
			int id = Prefs.GetInt(PrefsKind.DebugRandomKakaoUserId, 0);
			if (id == 0)
			{
				id = UnityEngine.Random.Range(1, 9999999);
				Prefs.SetInt(PrefsKind.DebugRandomKakaoUserId, id);
				Prefs.Save();
				uid = id.ToString();
			}
			else
			{
				// Only this branch sets nickName, profileImageUrl and messagesBlocked. A freshly
				// generated id sets uid alone.
				uid = id.ToString();
				nickName = "User " + uid;
				profileImageUrl = String.Empty;
				messagesBlocked = false;
				Debug.Log("Your random user id:" + uid);
			}

			userData =
"{\"nickname\":\"Тестер\",\"message_blocked\":false,\"hashed_talk_user_id\":\"TestHash01\",\"status\":0,\"verified\":true,\"country_iso\":\"LV\",\"user_id\":" + uid +		",\"profile_image_url\":\"\"}";
			// Twelve test friends; numbers 1, 2, 3, 10, 11 and 12 set CanInvite to true, and the
			// other six leave it unset.
			invitableFriends.Add(new FriendInfo { name = "Test Friend 1", uid = "123123123", CanInvite = true });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 2", uid = "123123124", CanInvite = true });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 3", uid = "123123125", CanInvite = true });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 4", uid = "123123126" });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 5", uid = "123123127" });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 6", uid = "123123128" });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 7", uid = "123123129" });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 8", uid = "123123130" });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 9", uid = "123123131" });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 10", uid = "123123132", CanInvite = true });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 11", uid = "123123133", CanInvite = true });
			invitableFriends.Add(new FriendInfo { name = "Test Friend 12", uid = "123123134", CanInvite = true });

			// The editor authenticates at once with the local uid, skipping the native login
			// chain.
			StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));

			// The native extension still gets initialised in the editor, but with empty callbacks,
			// so onInitComplete and onReceiveTokens never run there.
			KakaoNativeExtension.Instance.Init(The.config.kakaoAppId,The.config.kakaoSecret,()=> { },()=> { });
		}
		else
		{
			// On device, login continues only through these two callbacks: onInitComplete checks
			// existing authorization and onReceiveTokens checks the token cache. Both end in
			// onLoginComplete or a fresh Login.
			KakaoNativeExtension.Instance.Init(The.config.kakaoAppId,The.config.kakaoSecret, onInitComplete, onReceiveTokens);
		}
	}

	private void onInitComplete()
	{
		// If already authorized, user data is fetched straight away; otherwise an interactive
		// login is started first.
		KakaoNativeExtension.Instance.Authorized(onAuthorized);
	}

	private void onAuthorized(bool authorized)
	{
		if (authorized)
		{
			onLoginComplete();
		}
		else
		{
			KakaoNativeExtension.Instance.Login(onLoginComplete, onLoginError);
		}
	}

	private void onLoginError(string status, string message)
	{
		// Shows the localized error popup, reports the failed connection, then tears this service
		// down through AuthorizationFailed.
		ProcessKakaoErrorIsCritical(status, message);
		IntegrationCallbacks.OnConnectionFailed(message);
		AuthorizationFailed();
	}

	/// <summary>
	/// If we receive tokens from to kakao, and if tokens are correct - it means you are authorized
	/// </summary>
	private void onReceiveTokens()
	{
		// A valid token cache counts as a completed login, so no login prompt is shown.
		if (KakaoNativeExtension.hasValidTokenCache())
		{
			onLoginComplete();
		}
		else
		{
			KakaoNativeExtension.Instance.Login(onLoginComplete, onLoginError);
		}
	}

	private void onLoginComplete()
	{
		Debug.Log("Login complete");
		// Fetching the local user is the last native step; its failure path is the same as a
		// failed login.
		KakaoNativeExtension.Instance.LocalUser(OnReceiveUserData, onLoginError);
	}

	private void OnReceiveUserData()
	{
		nickName = KakaoLocalUser.Instance.nickName;
		hashedTalkUserId = KakaoLocalUser.Instance.hashedTalkUserId;
		// The Kakao user id replaces any earlier uid, and this is the value sent to the server in
		// the auth request.
		uid = KakaoLocalUser.Instance.userId;
		profileImageUrl = KakaoLocalUser.Instance.profileImageUrl;
		countryIso = KakaoLocalUser.Instance.countryIso;
		messagesBlocked = KakaoLocalUser.Instance.messageBlocked;

		Debug.Log("Received user:" + nickName + " uid:" + uid);

		// Auth starts the server auth coroutine, and AuthorizationSuccess then starts the JNI SDK
		// with this uid, so uid must already be set here.
		Auth(uid);
		AuthorizationSuccess();
	}

	public override void Logout()
	{
		if (Application.isEditor)
		{
			// The editor has no native session, so logout only restores the wrapped service,
			// clears the stored authorization info and deactivates the integration.
			DeactivateIntegration();
			SetAuthorizationInfo(string.Empty);
			Integration.Deactivate();
		}
		else
		{
			// Cached tokens are dropped first so the next Init cannot treat them as a valid
			// session. Object.Destroy inside DeactivateIntegration is deferred to the end of the
			// frame, so the native Logout call below still runs.
			KakaoResponseHandler.Instance.tokens = null;
			StopCoroutine("PingCoroutine");
			DeactivateIntegration();
			SetAuthorizationInfo(string.Empty);
			Integration.Deactivate();
			KakaoNativeExtension.Instance.Logout(()=> {}, (status,message)=>
			{
				ProcessKakaoErrorIsCritical(status, message);
			});
		}
	}

	public override void Unregister(Action successAction)
	{
		// Same teardown as a device logout. successAction runs only when the native unregister
		// reports success, and a failure only shows the error popup.
		KakaoResponseHandler.Instance.tokens = null;
		StopCoroutine("PingCoroutine");
		DeactivateIntegration();
		SetAuthorizationInfo(string.Empty);
		Integration.Deactivate();
		KakaoNativeExtension.Instance.Unregister(()=> { successAction(); }, 
			(status, message) =>
				{
					ProcessKakaoErrorIsCritical(status,message);
				});
	}

	public void OnDestroy()
	{
	}

	void UpdateMessagesBlockedByKakao(bool blocked)
	{
		// The stored flag is re-read from KakaoLocalUser, which ToggleMessagesEnabled refreshes
		// just before this call. Listeners are notified afterwards.
		messagesBlocked = KakaoLocalUser.Instance.messageBlocked;
		if(onChangeBlockedMessagesState!=null) onChangeBlockedMessagesState();
		Debug.Log("new blocked:"+blocked);
	}

	public bool ProcessKakaoErrorIsCritical(string status, string details)
	{
		// status must be a decimal integer string, or Int32.Parse throws before any popup is
		// shown. Each listed code maps to a fixed localization key; any other code uses details
		// itself as the key, for example status "-7" shows Localization.Get(details).
		switch (Int32.Parse(status))
		{
			case -500:
				{
					ConfirmPopup.ShowPopup(Localization.Get("InvalidReceiver"));
					break;
				}
			case -1000:
				{
					ConfirmPopup.ShowPopup(Localization.Get("KAServerErrorNotAuthorized"));
					break;
				}
			case -400:
				{
					ConfirmPopup.ShowPopup(Localization.Get("KAServerErrorInvalidGrant"));
					break;
				}
			case -13:
				{
					ConfirmPopup.ShowPopup(Localization.Get("KAUNREGISTERD_USER"));
					break;
				}
			case -10:
				{
					ConfirmPopup.ShowPopup(Localization.Get("KANOT_FOUND"));
					break;
				}
			case -32:
				{
					ConfirmPopup.ShowPopup(Localization.Get("EXCEED_INVITE_CHAT2_LIMIT"));
					break;
				}
			case -31:
				{
					ConfirmPopup.ShowPopup(Localization.Get("EXCEED_INVITE_CHAT_LIMIT"));
					break;
				}
			case -17:
				{
					ConfirmPopup.ShowPopup(Localization.Get("INVITE_MESSAGE_BLOCKED"));
					break;
				}
			case -16:
				{
					ConfirmPopup.ShowPopup(Localization.Get("MESSAGE_BLOCK_USER"));
					break;
				}
			default:
				{
					ConfirmPopup.ShowPopup(Localization.Get(details));
					break;
				}
		}
		Debug.LogError("Error:" + status + " details:" + details);
		// Every code path returns true after logging the error.
		return true;
	}

	private void AuthorizationFailed()
	{
		Debug.Log("Authorization failed with kakao");

		// A failed login tears the service down the same way a logout does.
		DeactivateIntegration();
	}

	private void DeactivateIntegration()
	{
		// Restores the wrapped service as the global payment service before this component is
		// destroyed, so later lookups of The.paymentService no longer find the Kakao service. The
		// login buttons are then resynced to match.
		The.paymentService = paymentService;
		UnityEngine.Object.Destroy(this);
		IntegrationCallbacks.SyncAllLoginButtons();
	}

	private void AuthorizationSuccess()
	{
		// Starts the JNI SDK through its "init" API with config keys, the current uid and app
		// identifiers, in that argument order.
		IntegrationCallbacks.SyncAllLoginButtons();
		CallSdkApiAvocado(
			"init",
			The.config.avocadoCpId,
			The.config.avocadoCpKey,
			uid,
			The.config.bundleID,
			The.config.gcmSenderId,
			The.config.toastAppkey
		);
	}

	protected void SetAuthorizationInfo(string data)
	{
		// The value is written and saved immediately. Logout and unregister pass an empty string
		// to clear it.
		Prefs.SetString(PrefsKind.auth_info, data);
		Prefs.Save();
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();
		// A new server account resets local saves and wealth. During a campaign outside the main
		// menu it also reloads the menu, so no play continues on the discarded progress.
		if (global::Auth.loginData != null && global::Auth.loginData.loginToken != null && global::Auth.loginData.loginToken.newAccount)
		{
			Saves.ResetAccount();
			Wealth.playerWealth = new ServerSynchronizedWealth();
			if (!The.scenesLogic.IsMainMenuScene() && The.gameKind == GameKind.Campaign)
			{
				The.scenesLogic.LoadMenu();
			}
		}
		OnlineSaves.InitSystemCoroutine();
		AuthorizationInfo authInfo = new AuthorizationInfo(uid, "KAKAO");
		// The uid and provider tag are persisted only after base.OnAuthorized and the new-account
		// reset have run.
		SetAuthorizationInfo(authInfo.Serialize());
		if (Application.isEditor)
		{
			Debug.Log("Send my info");
			// The editor syncs a fixed nickname and one fixed test friend instead of Kakao data.
			// The early return below skips the final profile sync, which uses the real nickName.
			Server.SendPostRequest(Friends.CreateSyncMyInfoRequest(
				"💗",
				profileImageUrl,
				String.Empty,
				0,
				The.languageSetup.CurrentLanguage.ToString())
				, www =>
				{
					Debug.Log("Sync my info done");
				}
			);

			List<AbstractRequest> friendsForSync = new List<AbstractRequest>();
			friendsForSync.Add(new SyncFriend(
				"904455",
				"Тестер💗Друг"));
			Server.SendPostRequestArray(
				SyncFriendsRequest.CreateSyncFriendsRequest()
				, friendsForSync
				, request =>
				{
					GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(
						request, 
						GetFriendsResponse.Deserialize);
					Friends.UpdateFriends(response!=null ? response.friends : null);
				}
				,
				request =>
				{
					Debug.Log("SyncFriendsRequest Failed");
				}
			);
			return;
		}
		else
		{
			// Friends arrive asynchronously, so the profile sync at the end of this method is
			// usually sent before this callback runs.
			KakaoNativeExtension.Instance.Friends(() =>
			{
				List<AbstractRequest> friendsForSync = new List<AbstractRequest>();
				List<KakaoFriends.Friend> registeredFriends = KakaoFriends.Instance.appFriends;
				Dictionary<string,KakaoFriends.Friend> friendsMap= new Dictionary<string, KakaoFriends.Friend>();
				foreach (KakaoFriends.Friend registeredFriend in registeredFriends)
				{
					// Dictionary.Add throws on a repeated userid, so each app friend id must be
					// unique.
					friendsMap.Add(registeredFriend.userid, registeredFriend);
					Debug.Log("App friend:" + registeredFriend.userid + " nick:" + registeredFriend.nickname);
					friendsForSync.Add(new SyncFriend(
						registeredFriend.userid,
						registeredFriend.nickname,
						registeredFriend.profileImageUrl
					));
				}
				Debug.Log("Will sync "+friendsForSync.Count+" friends");
				Server.SendPostRequestArray(
					SyncFriendsRequest.CreateSyncFriendsRequest()
					, friendsForSync
					, request =>
					{
						Debug.Log("Sync my friends done: " + request.www.ResponseText());
						GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(
							request, 
							GetFriendsResponse.Deserialize);
						if (response != null)
						{
							if (response.friends != null)
							{
								foreach (FriendInfo friend in response.friends)
								{
									// The indexer throws for a missing key, so every uid in the
									// server response must be among the app friends sent.
									// allowMessages is the inverse of that friend's Kakao
									// messageBlocked.
									friend.allowMessages = !friendsMap[friend.uid].messageBlocked;
								}
							}
							Friends.UpdateFriends(response.friends);
						}
						else
						{
							Friends.UpdateFriends(null);
						}
					}
					,
					request =>
					{
						Debug.Log("SyncFriendsRequest Failed");
					}
				);

				List<KakaoFriends.Friend> unRegisteredFriends = KakaoFriends.Instance.friends;
				foreach (KakaoFriends.Friend unRegisteredFriend in unRegisteredFriends)
				{
					Debug.Log("Invitable friend:" + unRegisteredFriend.userid + " nick:" + unRegisteredFriend.nickname);
					// Kakao friends who are not app users become invitable entries. CanInvite
					// copies whether the friend's device is supported.
					invitableFriends.Add(
						new FriendInfo
						{
							uid = unRegisteredFriend.userid,
							name = unRegisteredFriend.nickname,
							photo = unRegisteredFriend.profileImageUrl,	
							CanInvite = unRegisteredFriend.supportedDevice
						});
				}
			}, (status, message) =>
			{
			});
		}

		// Profile sync on device, sent with the Kakao nickname, the image url and the current
		// language name.
		Server.SendPostRequest(Friends.CreateSyncMyInfoRequest(
			nickName,
			profileImageUrl,
			String.Empty,
			0,
			The.languageSetup.CurrentLanguage.ToString())
			, www =>
			{
				Debug.Log("Sync my info done");
			}
		);
	}

	// using class name and method name, call the method of the object through JNI
	public static void CallSdkApiAvocado(string apiName, params object[] args)
	{
		Debug.Log("Unity3D " + apiName + " calling..." + args);
		// The using block disposes the AndroidJavaClass reference after the single static call.
		// The call itself goes by apiName, with the arguments passed in order.
		using (var cls = new AndroidJavaClass( SDK_AVOCADO_CLASS))
		{
			cls.CallStatic(apiName, args);
		}
	}

	#region Sync and send events on-line

	public override void SyncFriends(string friendsJson)
	{
	}

	private void OnQuit(String tmp)
	{
		Application.Quit();
	}

	public override bool CanLogout()
	{
		return true;
	}

	#endregion

	public override void Auth(string userID)
	{
		// userID is not read; the request is always built from the uid field through
		// GetAuthRequest.
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	public override List<FriendInfo> GetInvitableFriends()
	{
		return invitableFriends;
	}

	public override bool CanUnregister()
	{
		return true;
	}

	public override void InviteFriends(List<FriendInfo> list)
	{
		foreach (FriendInfo fi in list)
		{
			InviteFriend(fi.uid);
		}
	}

	public void InviteFriend(string uid)
	{
		// Friends that Friends.CanInvite rejects are only logged, with no link message and no
		// reward.
		if (!Friends.CanInvite(uid))
		{
			Debug.Log("Can't invite this friend:" + uid);
			return;
		}
		if (Application.isEditor)
		{
			// The editor grants the invite reward at once. On device the reward waits for the link
			// message to succeed.
			OnFriendInvited(uid);
		}
		else
		{
			KakaoNativeExtension.Instance.SendLinkMessage(
				TemplateInvite,
				uid,
				String.Empty,
				string.Empty,
				new Dictionary<string, string>(),
				() =>
				{
					OnFriendInvited(uid);
				},
				(status, message) =>
				{
					ProcessKakaoErrorIsCritical(status, message);
				});
		}
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}

	public void OnFriendInvited(string uid)
	{
		// Invite reward: a mailbox message carrying one life, sent under the player's own client
		// uid.
		BonusItem item = new BonusItem {item = String.Empty, amount = 1, type = RewardType.LIFE.ToString()};
		List<BonusItem> bonusItems = new List<BonusItem> {item};
		MailboxItem mail = new MailboxItem(
			string.Empty,
			GiftType.MESSAGE,
			global::Auth.GetClientUid(),
			Utils.UnixTimeMillis() * 2,
			Utils.GetUnixTime() * 1000,
			bonusItems
		);
		mail.message = Localization.Get("InviteRewardMessage");
		// Mail listeners refresh only when the mailbox accepts the item.
		if (The.progress.mailbox.Add(mail))
		{
			GuiBase.UpdateResourceListeners(
				ResourceType.Mail,
				"Life has been put into mail box");
		}
		Debug.Log("Friend invited:" + uid);
		DateTime timeNow = DateTime.Now;
		Int64 timeMs = timeNow.Ticks;
		// Removing any existing entry first lets Add record a fresh invitation for a uid that was
		// already invited, stamped with the local clock's Ticks value.
		if (The.progress.InvitedFriends.ContainsKey(uid))
		{
			The.progress.InvitedFriends.Remove(uid);
		}
		The.progress.InvitedFriends.Add(uid, new FriendInvitation(timeMs, uid));
		// Progress is saved before reporting, so the reported invitation count includes this
		// friend.
		Saves.SaveProgress();
		InviteFriendStat.ReportFriendInvited(
			uid,
			Friends.GetFriendsCount(),
			The.progress.InvitedFriends.Count);
		InviteEventButton.SyncAll();
	}

	public override void CallStreamPublish(ShareObject shareObject, bool automatic)
	{
		Debug.Log("shareObject.imageUrl = " + shareObject.imageUrl);
		// Results are ignored; both success and error callbacks are empty.
		KakaoNativeExtension.Instance.PostToKakaoStory(shareObject.message, shareObject.imageUrl, string.Empty, () =>
		{
		}, (status, message) =>
		{
		});
	}


	public override void GiveGiftRequest(List<FriendInfo> friends,
		GiftType giftType,
		string data,
		bool notifyPaymentService,
		Action onRequestCompleted)
	{
		// Only friends whose CanRequest accepts this gift type are processed, and the others are
		// skipped without notice.
		List<FriendInfo> filteredFriend = new List<FriendInfo>();

		foreach (FriendInfo info in friends)
		{
			if (info.CanRequest(giftType))
			{
				filteredFriend.Add(info);
			}
		}

		// Sends a single-friend gift request, then refreshes friends from the response when it
		// arrives. onRequestCompleted and the sent popup fire immediately, without waiting for the
		// server.
		Action<FriendInfo> requestAction = info =>
		{
			List<FriendInfo> friendInfos = new List<FriendInfo>();
			friendInfos.Add(info);

			Server.SendPostRequest(GiftRequest.GetGiftRequest(friendInfos,
				giftType, string.Empty, data), request =>
				{
					GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(
						request, GetFriendsResponse.Deserialize);
					Friends.UpdateFriends(response!=null ? response.friends : null);
				}
				);

			if (onRequestCompleted != null)
			{
				onRequestCompleted();
			}
			Debug.Log("GiveGiftRequest - after ccompleted request action goes here!");
			switch (giftType)
			{
				case GiftType.LIFE:
					SmallItemPopup.ShowPopup(
						Icons.Gift,
						string.Format(Localization.Get("GiftRequestWasSentSingle"), info.GetFullName()), () => { });
					break;
				case GiftType.GIFT:
					SmallItemPopup.ShowPopup(
						Icons.Gift,
						string.Format(Localization.Get("LifeRequestWasSentSingle"), info.GetFullName()), () => { });
					break;
			}
		};


		foreach (FriendInfo friendInfo in filteredFriend)
		{
			string messageText;
			Icons icon = Icons.Gift;
			// Each known type picks a message key, using the variant with the "B" suffix when the
			// friend does not allow messages. Any other type calls requestAction at once and skips
			// the confirm popup.
			switch (giftType)
			{
				case GiftType.LIFE:
					{
						icon = Icons.Gift;
						if (friendInfo.AllowMessages)
						{
							messageText = "SendLifeConfirmPopupOneFriend";
						}
						else
						{
							messageText = "SendLifeConfirmPopupOneFriendB";
						}
						break;
					}
				case GiftType.GIFT:
					{
						icon = Icons.Life;
						if (friendInfo.AllowMessages)
						{
							messageText = "RequestConfirmPopupOneFriend";
						}
						else
						{
							messageText = "RequestConfirmPopupOneFriendB";
						}
						break;
					}
				case GiftType.UNLOCK:
					{
						icon = Icons.Key;
						if (friendInfo.AllowMessages)
						{
							messageText = "RequestKeyConfirmPopupOneFriend";
						}
						else
						{
							messageText = "RequestKeyConfirmPopupOneFriendB";
						}
						break;
					}
				default:
					{
						requestAction(friendInfo);
						continue;
					}
			}
			// Buttons and friend and gift listeners refresh before the confirm popup opens, once
			// per friend.
			InviteEventButton.SyncAll();
			GuiBase.UpdateResourceListeners(ResourceType.Gift,
				"New friends with timers reveived");
			GuiBase.UpdateResourceListeners(ResourceType.Friends,
				"New friends with timers reveived");
			SmallItemPopup.ShowPopup(
				IconsHelper.Get(icon),
				Localization.Get("PopupTitleConfirm"), 
				string.Format(Localization.Get(messageText), friendInfo.GetFullName()), 
				Localization.Get("ConfirmButtonSend"), 
				()=>
				{
					// Confirming marks the request denied before sending. Friends who allow
					// messages go through the current service's NotifyRequestType with
					// requestAction as its success callback; others get the server request
					// directly. Cancel has no handler.
					friendInfo.DenyRequest = true;
					InviteEventButton.SyncAll();
					if (friendInfo.AllowMessages)
					{
						The.paymentService.NotifyRequestType(new List<FriendInfo> { friendInfo },
							giftType, data, requestAction);
					}
					else
					{
						requestAction(friendInfo);
					}
				},
				Localization.Get("ConfirmButtonCancel"),
				null
			);
		}
	}

	public override void NotifyRequestType(
		List<FriendInfo> friends,
		GiftType giftType,
		string data,
		Action<FriendInfo> successAction)
	{
		if (Application.isEditor)
		{
			// The editor treats every friend as notified, calling successAction once for each if
			// it is given.
			if (successAction != null)
			{
				foreach (FriendInfo info in friends)
				{
					successAction(info);
				}
			}
			return;
		}
		foreach (FriendInfo info in friends)
		{
			// On device, friends who do not allow messages get nothing and successAction is not
			// called for them.
			if (info.AllowMessages)
			{
				switch (giftType)
				{
					case GiftType.LIFE:
						KakaoNativeExtension.Instance.SendLinkMessage(
							TemplateSendLife,
							info.uid,
							String.Empty,
							String.Empty,
							new Dictionary<string, string>(),
							() =>
							{
								successAction(info);
							}, (status, message) =>
							{
								ProcessKakaoErrorIsCritical(status, message);
							});
						break;
					case GiftType.GIFT:
						KakaoNativeExtension.Instance.SendLinkMessage(
							TemplateRequestLife,
							info.uid,
							String.Empty,
							String.Empty,
							new Dictionary<string, string>(),
							() =>
							{
								successAction(info);
							}, (status, message) =>
							{
								ProcessKakaoErrorIsCritical(status, message);
							});
						break;
					case GiftType.UNLOCK:
						KakaoNativeExtension.Instance.SendLinkMessage(
							TemplateRequestKey,
							info.uid,
							String.Empty,
							String.Empty,
							new Dictionary<string, string>(),
							() =>
							{
								successAction(info);
							}, (status, message) =>
							{
								ProcessKakaoErrorIsCritical(status, message);
							});
						break;
					// These types send no link message and count as delivered at once.
					case GiftType.ACCEPT:
					case GiftType.REJECT:
					case GiftType.UNLOCK_ACCEPTED:
					case GiftType.MESSAGE:
						{
							successAction(info);
							break;
						}
				}
			}
		}
	}

	#region ToastButton

	public void OnToastButtonAppear(string imagePath)
	{
		ToastButton.SetUrl(imagePath);
	}

	public void OnToastButtonPressed()
	{
		CallSdkApiAvocado("toastButtonPressed");
	}

	#endregion

	#region EventButton

	public void OnEventButtonPressed()
	{
		CallSdkApiAvocado("eventButtonPressed");
	}

	#endregion

	#region CustomerMessageOption

	public static bool MessagesEnabledByKakao()
	{
		// False whenever the current service is not the Kakao service, otherwise the inverse of
		// its blocked flag.
		KakaoPaymentServiceUnity paymentService = The.paymentService as KakaoPaymentServiceUnity;
		if (paymentService != null)
		{
			return !paymentService.messagesBlocked;
		}
		return false;
	}

	public static bool CanUnblockMessages()
	{
		KakaoPaymentServiceUnity paymentService = The.paymentService as KakaoPaymentServiceUnity;
		if (paymentService != null)
		{
			// Unblocking is offered only for the Kakao service while messages are currently not
			// blocked.
			if (paymentService.messagesBlocked)
			{
				Debug.Log("Cant unblock because blocked");
				return false;
			}
			return true;
		}
		return false;
	}

	public static void ToggleMessagesEnabled()
	{
		KakaoPaymentServiceUnity service = The.paymentService as KakaoPaymentServiceUnity;
		if (service != null)
		{
			// After the native dialog closes, the local user is fetched again so the new blocked
			// state can be read. Errors at either step are ignored, so the flag then stays
			// unchanged.
			KakaoNativeExtension.Instance.ShowMessageBlockDialog(() =>
			{
				KakaoNativeExtension.Instance.LocalUser(() =>
				{
					service.UpdateMessagesBlockedByKakao(
						KakaoLocalUser.Instance.messageBlocked);
				}, (status, message) =>
				{
				});
			}, (status, message) =>
			{
			});
		}
	}

	#endregion

	public override bool CanShare()
	{
		return true;
	}

	public void OnToastButtonInfo(string imagePath)
	{
		// Forwards to OnToastButtonAppear, which passes the image path to ToastButton.
		OnToastButtonAppear(imagePath);
	}

	public override Language GetDefaultLanguage()
	{
		// Korean is the default language for this service.
		return Language.Korean;
	}

	/// <summary>
	/// Signature of onChangeBlockedMessagesState; it has no arguments, so listeners read the new
	/// state from MessagesEnabledByKakao or messagesBlocked.
	/// </summary>
	public delegate void OnChangeBlockedMessagesState();
}
