/*
 * Two providers, one for interstitial ads and one for banner ads, whose Show displays nothing.
 * Both refuse readiness for premium accounts and otherwise report ready. Both report that they are
 * never showing. On Show, each logs an error and invokes the callback straight away: with true for
 * the interstitial and false for the banner.
 */
using UnityEngine;

// Fake class if no admob is in use
internal class AdMobMediationInterstitial : AbstractAdsProvider {

    public override void InitInternal(VideoAdEvent anEventConfig, string place) {
        base.InitInternal( anEventConfig, place );
    }

    public override void TryPreloadAd( VideoAdsPlace place ) {
    }

    /// <summary>
    /// Premium accounts never get this ad. Every other account is reported ready, even though Show
    /// has nothing to display.
    /// </summary>
    public override bool IsReady(VideoAdsPlace place) {
        if ( Wealth.IsPremiumAccount() ) {
            Debug.Log( "AdMobMediationInterstitial not ready because of premium" );
            return false;
        }
        return true;
    }
    public override bool IsShowing() {
        return false;
    }

    public override void Show( UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished) {
        Debug.LogError( "AdMobMediationInterstitial called without AdMob Feature!" );
        // The callback runs synchronously inside Show, so the caller has the result before Show
        // returns.
        onFinished( true );
    }

}

// Faker for banners
internal class AdMobMediationBanner : AbstractAdsProvider {

    public override void InitInternal( VideoAdEvent anEventConfig, string place ) {
        base.InitInternal( anEventConfig, place );
    }

    public override void Hide() {
    }

    public override bool IsReady(VideoAdsPlace place) {
        if ( Wealth.IsPremiumAccount() ) {
            Debug.Log( "AdMobMediationInterstitial not ready because of premium" );
            return false;
        }
        return true;
    }
    public override bool IsShowing() {
        return false;
    }

    public override void Show( UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished ) {
        Debug.LogError( "AdMobMediationBanner called without AdMob Feature!" );
        // Passes false here, unlike the interstitial, which passes true.
        onFinished( false );
    }
}
