/*
 * Wires the share callback to a generic share button and to partner-specific buttons for several
 * social networks, then shows at most one partner button chosen by the current login partner.
 * Showing a partner button hides the generic one; if sharing is unavailable the generic button is
 * hidden too. Generate builds the component from code but binds nothing until SyncShareButton is
 * called.
 */
using UnityEngine;
using Object=UnityEngine.Object;

public class ShareButtons : MonoBehaviour
{
	[Required]
	public UIButton ShareButton;
    public UIButton ShareButtonFb;
    public UIButton ShareButtonOk;
    public UIButton ShareButtonGoogle;
    public UIButton ShareButtonVK;
    public UIButton ShareButtonKakao;

	internal EventDelegate.Callback ShareAction;

    /// <summary>
    /// First hides every partner button and shows the generic one, all bound to the same callback;
    /// EventDelegate.Set replaces earlier onClick handlers, so repeated syncs do not stack
    /// callbacks.
    /// </summary>
    internal void SyncShareButton(EventDelegate.Callback shareFunction)
	{
		ShareAction = shareFunction;

        if (ShareButtonFb != null)
        {
            NGUITools.SetActive(ShareButtonFb.gameObject, false);
            EventDelegate.Set(ShareButtonFb.onClick, shareFunction);
        }

        if (ShareButtonOk != null)
        {
            NGUITools.SetActive(ShareButtonOk.gameObject, false);
            EventDelegate.Set(ShareButtonOk.onClick, shareFunction);
        }

        if (ShareButtonGoogle != null)
        {
            NGUITools.SetActive(ShareButtonGoogle.gameObject, false);
            EventDelegate.Set(ShareButtonGoogle.onClick, shareFunction);
        }

        if (ShareButtonVK != null)
        {
            NGUITools.SetActive(ShareButtonVK.gameObject, false);
            EventDelegate.Set(ShareButtonVK.onClick, shareFunction);
        }

        if (ShareButtonKakao != null)
        {
            NGUITools.SetActive(ShareButtonKakao.gameObject, false);
            EventDelegate.Set(ShareButtonKakao.onClick, shareFunction);
        }

        if (ShareButton != null)
        {
            NGUITools.SetActive(ShareButton.gameObject, true);
            EventDelegate.Set(ShareButton.onClick, shareFunction);
        }


        if (Share.CanShare())
        {
            // Vk, Ok, Google and Kakao partners map to their own buttons; Facebook, None and any
            // other kind use the Facebook button.
            switch (Auth.GetCurrentPartnerKind())
            {
                case PartnerKind.Vk:
                    EnableShareButton(ShareButtonVK);
                    break;
                case PartnerKind.Ok:
                case PartnerKind.OkAndroid:
                    EnableShareButton(ShareButtonOk);
                    break;
                case PartnerKind.GooglePlus:
                    EnableShareButton(ShareButtonGoogle);
                    break;
                case PartnerKind.Kakao:
                case PartnerKind.KakaoUnauthorized:
                    EnableShareButton(ShareButtonKakao);
                    break;
                case PartnerKind.Facebook:
                    EnableShareButton(ShareButtonFb);
                    break;
                case PartnerKind.None:
                default:
                    EnableShareButton(ShareButtonFb);
                    break;
            }
        }
        else
        {
            DisableMainShareButton();
        }
	}

    /// <summary>
    /// A missing partner button is skipped, so the generic button stays visible as the fallback.
    /// </summary>
    private void EnableShareButton(UIButton shareButton)
    {
        if (shareButton != null)
        {
            NGUITools.SetActive(shareButton.gameObject, true);
            DisableMainShareButton();
        }
    }

    private void DisableMainShareButton()
    {
        NGUITools.SetActive(ShareButton.gameObject, false);
    }
    

	/// <summary>
	/// Only assigns fields; the Vk and Kakao buttons stay unset, so those partners fall back to the
	/// generic button after SyncShareButton.
	/// </summary>
	public static ShareButtons Generate(GameObject go, UIButton shareButton, EventDelegate.Callback shareAction, UIButton shareButtonFb, UIButton shareButtonOk, UIButton shareButtonGoogle)
	{
        Debug.LogError("No share button present!!");
		var result = go.AddComponent<ShareButtons>();

		result.ShareButton = shareButton;
		result.ShareAction = shareAction;
        result.ShareButtonFb = shareButtonFb;
        result.ShareButtonOk = shareButtonOk;
        result.ShareButtonGoogle = shareButtonGoogle;

		return result;
	}
}
