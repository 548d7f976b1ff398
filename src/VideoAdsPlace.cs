/// <summary>
/// Where a video or interstitial ad is shown. The name is also the place string of a VideoAdEvent.
/// </summary>
public enum VideoAdsPlace
{
	WinLevelAuto,
	LoseLevelAuto,
	ScheduledGift
}
