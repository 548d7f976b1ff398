using UnityEngine;
using UnityEngine.Advertisements;

// Unity Ads video; the event's data names the placement (none: the default placement)
internal class UnityAdsProvider : AbstractAdsProvider {

    string placementId;

    public override void InitInternal( VideoAdEvent anEventConfig, string place ) {
        base.InitInternal( anEventConfig, place );
        placementId = anEventConfig.data;
    }

    public override bool IsReady( VideoAdsPlace place ) {
        if ( !Advertisement.IsReady( placementId ) ) {
            Debug.Log( "Unity Ads: no video ready for " + place );
            return false;
        }
        return true;
    }

    public override bool IsShowing() {
        return Advertisement.isShowing;
    }

    /// <summary>
    /// Only a video watched to its end counts as success.
    /// </summary>
    public override void Show( UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished ) {
        Advertisement.Show( placementId, new ShowOptions { resultCallback = result => onFinished( result == ShowResult.Finished ) } );
    }
}
