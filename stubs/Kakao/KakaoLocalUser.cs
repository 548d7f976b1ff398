// Stands in for the Kakao SDK plugin's KakaoLocalUser: the signed-in player, filled by
// KakaoNativeExtension.LocalUser.
public class KakaoLocalUser
{
	public static readonly KakaoLocalUser Instance = new KakaoLocalUser();

	public string userId;
	public string nickName;
	public string hashedTalkUserId;
	public string profileImageUrl;
	public string countryIso;
	public bool messageBlocked;
}
