/*
 * Shows Audience Network interstitials directly. InitInternal builds the ad from the event
 * config's data string and registers it with the Integration object. TryPreloadAd loads the ad
 * once the place's timer allows, and reapplies the default interstitial events if loading fails.
 * Show ties the ad's close event to the caller's callback.
 */
using UnityEngine;

// Direct implementation of FB ads without mediation
internal class FacebookAdsProvider : AbstractAdsProvider {
    
    AudienceNetwork.InterstitialAd interstitialAd;

    public override void InitInternal( VideoAdEvent anEventConfig, string place ) {
        base.InitInternal( anEventConfig, place );
        // Must run before TryPreloadAd or Show, because both dereference interstitialAd.
        interstitialAd = new AudienceNetwork.InterstitialAd( anEventConfig.data );
        interstitialAd.Register( Integration.instance.gameObject );
        Debug.Log( "Registered facebook intestitial with id:" + anEventConfig.data );
    }

    public override void TryPreloadAd( VideoAdsPlace place ) {
        Debug.Log( "Loading facebook ads..." );
        if ( !UnityAdManager.IsTimerReady( place, false ) ) {
           return;
        }
        interstitialAd.InterstitialAdDidLoad = (() => {});
        // The handlers are set before LoadAd so that a load failure reaches them. Both the lose
        // and the win default events are reapplied.
        interstitialAd.InterstitialAdDidFailWithError = ((string error ) => {
            Debug.Log( "Failed to load facebook ads, reverting to admob" );
            // revert to admob default event
            Integration.instance.ApplySpecialEvent( UnityAdManager.Instance.defaultInterstitialEventLose );
            Integration.instance.ApplySpecialEvent( UnityAdManager.Instance.defaultInterstitialEventWin );
        });
        
        interstitialAd.LoadAd();
        
        Debug.Log( "Done Loading facebook ads." );
    }
    public override bool IsReady(VideoAdsPlace place) {
        // Only the automatic win and lose places are blocked for premium accounts. Other places
        // report ready whatever the load state.
        if ( place == VideoAdsPlace.WinLevelAuto || place == VideoAdsPlace.LoseLevelAuto ) {
            if ( Wealth.IsPremiumAccount() ) {
                return false;
            }
        }
        return true;
    }

    public override bool IsShowing() {
        return false;
    }

    public override void Show( UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished ) {
        // The close handler is set first so that closing the ad reports true. If Show returns
        // false, false is reported at once.
        interstitialAd.InterstitialAdWillClose = (() => {
            onFinished( true );
        });
        if ( !interstitialAd.Show() ) {
            // ad not loaded
            onFinished( false );
        }
    }
}
