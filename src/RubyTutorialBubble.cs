/*
 * A one-time tutorial bubble that appears after a delay unless a saved flag marks it as seen, then
 * slides into place while fading in. It is dismissed either toward the ruby shop or by simply
 * closing. Both dismiss paths save the seen flag, so the bubble is not scheduled again on later
 * starts.
 */
using UnityEngine;

public class RubyTutorialBubble : MonoBehaviour
{
    public UIWidget widget;
    public UIButton button;
    public UIButton CloseCross;
    public UIButton closeClickAnywhere;

    private void Awake()
    {
        // Each button is optional; the main button leads to the shop, while the cross and the
        // click-anywhere area only close the bubble.
        if ( button )
        {
            EventDelegate.Set( button.onClick, CloseAnimation );
        }
        if ( CloseCross )
        {
            EventDelegate.Set( CloseCross.onClick, Close );
        }
        if ( closeClickAnywhere )
        {
            EventDelegate.Set( closeClickAnywhere.onClick, Close );
        }
    }

    private void Start()
    {
        // The bubble is hidden at start whatever the flag says, so it only becomes visible through
        // StartAnimation.
        NGUITools.SetActive( this.gameObject, false );
        int rubyTutorialSeen = Prefs.GetInt( PrefsKind.RubyTutorialSeen );
        if ( rubyTutorialSeen == 0 )
        {
            UIUtils.SetTimeout( StartAnimation, 2000 );
        }
    }

    private void StartAnimation()
    {
        widget.alpha = 0;
        Vector3 startPos = transform.localPosition;
        // Places the bubble 30 units above its layout position so that the popup movement brings
        // it back down to startPos.
        GuiSettings.SetStartPosition( transform, null, startPos + new Vector3( 0, 30, 0 ) );
        NGUITools.SetActive( this.gameObject, true );
        TweenAlpha.Begin( this.widget.gameObject, 0.3f, 1.0f );
        GuiSettings.StartPopupMovement( this.gameObject, startPos );
    }

    private void OpenPaymentScreen()
    {
        NGUITools.SetActive( this.gameObject, false );
        PopupManager.OpenShop( ShopFocusType.Ruby );
    }

    private void CloseAnimation()
    {
        UIUtils.SetEnabled( button, false );
        float duration = 0.5f;
        TweenAlpha.Begin( this.widget.gameObject, duration, 0 );
        Vector3 pos = transform.localPosition + new Vector3( 0, 30, 0 );
        TweenPosition tp = TweenPosition.Begin( this.gameObject, duration, pos );
        // The shop opens only once the move-out tween has finished.
        EventDelegate.Set( tp.onFinished, OpenPaymentScreen );
        Prefs.SetInt( PrefsKind.RubyTutorialSeen, 1 );
        Prefs.Save();
    }

    private void Close()
    {
        UIUtils.SetEnabled( button, false );
        float duration = 0.5f;
        NGUITools.SetActive( this.gameObject, false );
        TweenAlpha.Begin( this.widget.gameObject, duration, 0 );
        Vector3 pos = transform.localPosition + new Vector3( 0, 30, 0 );
        TweenPosition tp = TweenPosition.Begin( this.gameObject, duration, pos );
        Prefs.SetInt( PrefsKind.RubyTutorialSeen, 1 );
        Prefs.Save();
    }
}
