// Stands in for the Kakao SDK plugin's KakaoFriends: friends who play the game (appFriends) and
// friends who could be invited (friends), filled by KakaoNativeExtension.Friends.
using System.Collections.Generic;

public class KakaoFriends
{
	public static readonly KakaoFriends Instance = new KakaoFriends();

	public List<Friend> appFriends = new List<Friend>();
	public List<Friend> friends = new List<Friend>();

	public class Friend
	{
		public string userid;
		public string nickname;
		public string profileImageUrl;
		public bool messageBlocked;
		public bool supportedDevice;
	}
}
