// Stands in for Facebook Audience Network's InterstitialAd: no ad is ever served. LoadAd reports
// the failure through InterstitialAdDidFailWithError at once, and Show returns false.
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public class InterstitialAd
	{
		readonly string placementId;

		public Action InterstitialAdDidLoad;
		public Action<string> InterstitialAdDidFailWithError;
		public Action InterstitialAdWillClose;

		public InterstitialAd(string placementId)
		{
			this.placementId = placementId;
		}

		public void Register(GameObject gameObject)
		{
		}

		public void LoadAd()
		{
			if (InterstitialAdDidFailWithError != null)
				InterstitialAdDidFailWithError("No fill: no ad network in this build (placement " + placementId + ")");
		}

		public bool Show()
		{
			return false;
		}
	}
}
