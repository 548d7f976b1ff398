// Stands in for the Kakao SDK plugin's KakaoNativeExtension: signs in the local player
// (SignIn.LocalPlayer), whose friends are all app friends; messages and story posts succeed.
// Callbacks run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using SignIn;

public class KakaoNativeExtension
{
	static readonly KakaoNativeExtension instance = new KakaoNativeExtension();
	static bool loggedIn;

	public static KakaoNativeExtension Instance
	{
		get { return instance; }
	}

	public static bool hasValidTokenCache()
	{
		return loggedIn && KakaoResponseHandler.Instance.tokens != null;
	}

	public void Init(string appId, string appSecret, Action onInitComplete, Action onReceiveTokens)
	{
		onInitComplete();
	}

	public void Authorized(Action<bool> callback)
	{
		callback(hasValidTokenCache());
	}

	public void Login(Action onSuccess, Action<string, string> onError)
	{
		loggedIn = true;
		KakaoResponseHandler.Instance.tokens = Guid.NewGuid().ToString("N");
		onSuccess();
	}

	public void LocalUser(Action onSuccess, Action<string, string> onError)
	{
		var user = KakaoLocalUser.Instance;
		user.userId = LocalPlayer.Id;
		user.nickName = LocalPlayer.Name;
		user.hashedTalkUserId = LocalPlayer.Id;
		user.profileImageUrl = string.Empty;
		user.countryIso = string.Empty;
		user.messageBlocked = false;
		onSuccess();
	}

	public void Friends(Action onSuccess, Action<string, string> onError)
	{
		KakaoFriends.Instance.appFriends = LocalPlayer.Friends
			.Select(f => new KakaoFriends.Friend { userid = f.Key, nickname = f.Value, profileImageUrl = string.Empty, supportedDevice = true })
			.ToList();
		KakaoFriends.Instance.friends = new List<KakaoFriends.Friend>();
		onSuccess();
	}

	public void Logout(Action onSuccess, Action<string, string> onError)
	{
		loggedIn = false;
		onSuccess();
	}

	public void Unregister(Action onSuccess, Action<string, string> onError)
	{
		loggedIn = false;
		onSuccess();
	}

	// There is no Kakao dialog to show: it closes at once, leaving the setting as it was.
	public void ShowMessageBlockDialog(Action onSuccess, Action<string, string> onError)
	{
		onSuccess();
	}

	public void SendLinkMessage(string templateId, string receiverId, string imagePath, string executeUrl, Dictionary<string, string> metaInfo, Action onSuccess, Action<string, string> onError)
	{
		onSuccess();
	}

	public void PostToKakaoStory(string message, string imageUrl, string executeUrl, Action onSuccess, Action<string, string> onError)
	{
		onSuccess();
	}
}
