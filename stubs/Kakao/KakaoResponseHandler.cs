// Stands in for the Kakao SDK plugin's KakaoResponseHandler: holds the session tokens (null when
// signed out).
public class KakaoResponseHandler
{
	public static readonly KakaoResponseHandler Instance = new KakaoResponseHandler();

	public string tokens;
}
