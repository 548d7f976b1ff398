/*
 * Plays a one-off logo sequence. The static shown flag lets only the first Start hook screen
 * resizing and read the logo image from disk, using the same path rules as the loader. A loaded
 * image, or fallbackTexture on a read error, fades in from black, holds, then fades back to black.
 * StartTweeners then shrinks the loader, fades the logo out, deactivates this object, replays the
 * follow-up tween and schedules the sound. A read error with no fallback skips straight to
 * StartTweeners.
 */
using System;
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

public class LogoScene : Script
{
	public UITexture Logo;
	public UITweener afterTweenerStart1;
	public AudioClip afterSound;
	public GameObject loader;
    public Texture2D fallbackTexture;
    /// <summary>
    /// Static, so any later instance in the same run skips the whole sequence.
    /// </summary>
    static bool shown = false;

    public void ResizeScreen()
    {
        GuiBase.UpdateResizeKoef();
    }

    /// <summary>
    /// Resizes right away and again on every screen size change. Nothing happens when screenManager
    /// is null.
    /// </summary>
    void LogoSceneManualStart()
    { 
        if(GuiBase.screenManager != null)
        {      
            GuiBase.screenManager.onScreenSizeChanged += ResizeScreen;                    
            GuiBase.CheckOrAddUIRoot();
            GuiBase.screenManager.ResizeScreen();
        }
	}

	void Awake ()
	{
        if (Auth.GetCurrentPartnerKind() != PartnerKind.Nopay)
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
	    if (shown)
	    {
            NGUITools.SetActiveSelf(gameObject, false);
	    }
        // Matches the from color of the fade-in.
        Logo.color = Color.black;
    }


    void Start()
	{
	    if (!shown)
	    {
            shown = true;
           
            LogoSceneManualStart ();

            string url;

            #region url
            string S = Application.dataPath;
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                S = S + "/../../";
            }
            else
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                S = S + "/../";
            }

            if (Application.isEditor) {
                url = "file://" + S + "/SplashScreens/iPadHighResPortraitSplashScreen1536x2048.png";
            } else {
                url = "file://" + S + "/logo/logo.jpg";
            }
            #endregion

            Debug.Log("LogoScene: " + url);
            StartCoroutine(StartDownload(url));
        }
    }

	IEnumerator StartDownload (string photo)
	{
	    Debug.Log("StartDownload: " + photo);
		var www = new WWW(photo);
		yield return www;
	    Debug.Log("FiishDownload: " + photo + " " + www.error);

		if (www.error != null)
        {
            Debug.Log(www.error);
            www.Dispose ();
            if (fallbackTexture != null)
            {
                SetTexture(fallbackTexture);
            } else
            {
                StartTweeners();
            }
		}
		else
        {
			var tex = www.texture;
			if (tex != null) {
				SetTexture (tex);
			}
			www.Dispose ();
		}
	}

	/// <summary>
	/// The fade-in reaches white at 1 s. The fade back starts after a further 5 s delay and reaches
	/// black at 7 s, and only then does StartTweeners run.
	/// </summary>
	void SetTexture (Texture2D mTex)
	{
	    Logo.mainTexture = mTex;
        var t = TweenColor.Begin(Logo.gameObject, 1, Color.white);
        t.from = Color.black;
        EventDelegate.Set(t.onFinished,
            () =>
            {
                var t2 = TweenColor.Begin(Logo.gameObject, 1, Color.black);
                t2.delay = 5;
                EventDelegate.Set(t2.onFinished, StartTweeners, true);
            },
            true);
    }

    /// <summary>
    /// The loader shrinks over 2 s. The logo's alpha waits 1 s and then fades over 1 s, so the
    /// object deactivates at about 2 s, the same moment the 2000 ms sound timer fires.
    /// </summary>
    void StartTweeners()
    {
        var loaderTweener = TweenScale.Begin(loader, 2, Vector3.zero);
        loaderTweener.method = UITweener.Method.EaseIn;
        var t = TweenAlpha.Begin(Logo.gameObject, 1, 0);
        t.delay = 1;
        EventDelegate.Set(t.onFinished,
            () =>
            {
                NGUITools.SetActiveSelf(gameObject, false);
            },
            true);

        if (afterTweenerStart1 != null)
        {
            afterTweenerStart1.ResetToBeginning();
            afterTweenerStart1.PlayForward();
        }

        if (afterSound != null)
        {
            UIUtils.SetTimeout(() =>
            {
                NGUITools.PlaySound(afterSound);
            }, 2000, "StartTweenersLogoScene");
        }
    }
}
