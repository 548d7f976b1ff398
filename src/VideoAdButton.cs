/*
 * Button shown while the place's rewarded video may be watched. A click shows the ad; a watched ad
 * gives the place's reward.
 */
using UnityEngine;

public class VideoAdButton : SimpleButton
{
	public VideoAdsPlace place = VideoAdsPlace.ScheduledGift;

	void Awake()
	{
		Sync();
	}

	protected override void Sync()
	{
		NGUITools.SetActiveSelf(gameObject, UnityAdManager.IsTimerReady(place, false));
	}

	private void OnClick()
	{
		UnityAdManager.ShowAdWhenReady(place, success =>
		{
			if (success)
			{
				Debug.Log("Video ad reward: " + UnityAdManager.Reward(place));
			}
			Sync();
		});
	}
}
