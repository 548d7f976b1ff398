/// <summary>
/// Ad network of a VideoAdEvent; UnityAdManager picks the provider from it. None turns the place
/// off.
/// </summary>
public enum AdType
{
	None,
	UnityAds,
	AdMob,
	Facebook
}
