/// <summary>
/// Base class for ad providers. Subclasses report whether an ad is ready or showing and show it,
/// reporting the end through the callback. Hide, pause and preload do nothing by default.
/// </summary>
public abstract class AbstractAdsProvider  {
    private VideoAdEvent eventConfig;
    
    public abstract bool IsReady( VideoAdsPlace place );

    public abstract bool IsShowing();

    public abstract void Show( UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished );

    public virtual void Hide(){
    }
    
    public virtual void InitInternal(VideoAdEvent anEventConfig, string place) {
        eventConfig = anEventConfig;
    }

    public virtual void OnApplicationPause( bool pause ) {
    }

    public virtual void TryPreloadAd( VideoAdsPlace place ) {        
    }

}
