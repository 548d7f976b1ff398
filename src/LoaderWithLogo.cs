/*
 * Runs the startup screen while scene 1 loads in the background. Awake blackens and hides the logo
 * mesh and scales in the corner object. Start then launches two coroutines side by side: one reads
 * a logo image from disk, the other loads the scene with activation held back and drives the
 * progress bar. Once the texture arrives, StartAnimation fades the logo in. The logo fades out
 * only after the load has finished and either five seconds have passed or clicked is set. The
 * scene activates only after AnimationFinish sets animationFinished, and a failed texture calls
 * AnimationFinish at once, so the load is never left waiting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderWithLogo : MonoBehaviour
{
    #region public references
    public Transform resizedTransform;
    public Transform cornerObject;
    public Transform bottomObject;
    public GameObject loadingObject;

    public MeshRenderer backgroundMesh;
    public MeshRenderer backgroundPixel;

    public SpriteRenderer rotatingObject;
    public SpriteRenderer alphaObject;
    public SpriteRenderer loading;
    public SpriteRenderer loadingThumb;

    public SpriteRenderer background;
    #endregion



    #region private data

    /// <summary>
    /// Flags shared by the texture coroutine, the scene-load coroutine and the tween callbacks. The
    /// scene-load coroutine waits on animationFinished, so every path through the logo must end in
    /// AnimationFinish.
    /// </summary>
    internal bool animationStarted;
    internal bool textureLoaded;
    internal bool levelsLoaded;
    internal bool animationFinished;
    #endregion


    #region consts
    /// <summary>
    /// Set as soon as the closing fade begins. Being static, it keeps its value after this scene is
    /// replaced.
    /// </summary>
    public static bool WasBlackScreen = false;
    /// <summary>
    /// FadeTime is both the fade-in delay and each fade's duration. ShowTime is the minimum hold in
    /// seconds after the fade-in. ScaleTime is used by every scale tween.
    /// </summary>
    public const float FadeTime = 1f;
    const float ShowTime = 5f;
    const float ScaleTime = 0.5f;
    /// <summary>
    /// WaitingBeforeEndAnimation needs either of these to be true, in addition to levelsLoaded.
    /// </summary>
    bool secondsCompleted;
    bool clicked;
    #endregion


    #region Mono

    void Awake()
    {
        AllLevels.InitializeLevels();

        if (Application.isPlaying)
        {
            // The bar starts empty, and the logo mesh starts black and hidden; both happen only in
            // play mode.
            SetProgress(0);
            PrepareAnimation();
        }
    }

    void Start()
    {
        if (Application.isPlaying)
        {
            // The two coroutines never call each other. They meet only through textureLoaded,
            // levelsLoaded and animationFinished.
            StartCoroutine(StartDownloadTexture(GetTextureFilename()));
            StartCoroutine(LoadMainMenuAndLogo());
        }

        Resize();
    }

    void Update()
    {
        if (rotatingObject != null)
            rotatingObject.transform.Rotate(0, 0, 1);
        if (alphaObject != null)
        {
            // Maps the sine of unscaled real time from [-1, 1] to [0, 1]. Alpha therefore pulses
            // about every 6.28 seconds, and timeScale has no effect on it.
            float s = (Mathf.Sin(Time.realtimeSinceStartup) + 1) / 2;
            alphaObject.color = new Color(1, 1, 1, s);
        }
    }
    #endregion

    /// <summary>
    /// Scales the bar along x by the fraction (0 is empty, 1 is full). It then places the thumb at
    /// the scaled bar's right edge in world space, which is its bounds center plus its extents,
    /// leaving the thumb's y and z unchanged.
    /// </summary>
    void SetProgress(float progress)
    {
        Debug.Log("Setting progress:" + progress);
        if (loading != null)
        {
            loading.transform.localScale = new Vector3(progress, 1, 1);
        }
        if (loadingThumb != null && loading != null)
        {
            loadingThumb.transform.position = new Vector3(
                loading.bounds.center.x + loading.bounds.extents.x,
                loadingThumb.transform.position.y, //no vertical change
                loadingThumb.transform.position.z
                                );
        }
    }

    /// <summary>
    /// Both renderers start black, which matches the from color of the fade-in. The mesh stays
    /// inactive until StartAnimation switches it on.
    /// </summary>
    void PrepareAnimation()
    {
        backgroundPixel.transform.localPosition = Vector3.zero;
        backgroundMesh.transform.localPosition = Vector3.zero;
        backgroundMesh.material.color = Color.black;
        backgroundPixel.material.color = Color.black;

        NGUITools.SetActiveSelf(backgroundMesh.gameObject, false);

        ShowCorner();
        Resize();
    }


    /// <summary>
    /// Both resize methods write resizedTransform.localScale. When the sprite and the mesh texture
    /// are both present, the mesh result, applied last, is the one that stays.
    /// </summary>
    void Resize()
    {
        ResizeSpriteToScreen();
        MoveToCorner();
        ResizeMeshToScreen();
    }


    /// <summary>
    /// Scales resizedTransform so the sprite covers the camera view: both axes take the larger of
    /// the two view-to-sprite ratios. For a 10x20 sprite on a 20x20 view, the ratios are 2 and 1,
    /// so the scale is (2, 2) and the sprite, now 40 tall, is cropped vertically.
    /// </summary>
    void ResizeSpriteToScreen()
    {
        if (resizedTransform == null)
            resizedTransform = transform;

        if (background != null && background.sprite != null)
        {
            resizedTransform.localScale = new Vector3(1, 1, 1);

            float w = background.sprite.bounds.size.x;
            float h = background.sprite.bounds.size.y;

            float H = UIUtils.GetCameraHeight();
            float W = UIUtils.GetCameraWidth();

            float w1 = W / w;
            float h1 = H / h;

            float kw = w1;
            float kh = h1;

            if (w1 > h1)
            {
                kh = w1; //max
            }

            if (w1 < h1)
            {
                kw = h1; //max
            }

            resizedTransform.localScale = new Vector3(kw, kh, 1);
        }
    }


    /// <summary>
    /// Positions are local and are built from half the view size. They reach the view edges only
    /// when the parent sits at the view center: the corner object goes 1 unit in from the
    /// bottom-right, and the bottom object 0.2 above the bottom middle.
    /// </summary>
    void MoveToCorner()
    {
        float H = UIUtils.GetCameraHeight();
        float W = UIUtils.GetCameraWidth();

        if (cornerObject != null)
        {
            float dx = 1.0f;
            cornerObject.localPosition = new Vector3(W / 2 - dx, -H / 2 + dx, 0);
        }

        if (bottomObject != null)
        {
            float dy = 0.2f;
            bottomObject.localPosition = new Vector3(0, -H / 2 + dy, 0);
        }
    }

    /// <summary>
    /// Normalizes the texture so its long side is 1, applies the same cover rule as for the sprite,
    /// then multiplies the normalized size back in so the mesh keeps the texture's aspect. For a
    /// 1000x2000 texture on a 10x10 view: w2 is 0.5 and h2 is 1, w1 is 20 and h1 is 10, both
    /// factors become 20, and the scale is (10, 20), which fills the width and overflows the
    /// height.
    /// </summary>
    void ResizeMeshToScreen()
    {
        if (resizedTransform == null)
            resizedTransform = transform;

        if (backgroundMesh != null && backgroundMesh.material != null && backgroundMesh.material.mainTexture != null)
        {
            resizedTransform.localScale = new Vector3(1, 1, 1);

            int w = backgroundMesh.material.mainTexture.width;
            int h = backgroundMesh.material.mainTexture.height;

            float w2 = 1;
            float h2 = 1;

            //target scale for texture (screen/texture)
            if (w > h)
                h2 = (float)h / (float)w; //max+coef
            else
                w2 = (float)w / (float)h;

            float H = UIUtils.GetCameraHeight();
            float W = UIUtils.GetCameraWidth();

            float w1 = W / w2;
            float h1 = H / h2;

            float kw = w1;
            float kh = h1;

            if (w1 > h1)
            {
                kh = w1; //max
            }

            if (w1 < h1)
            {
                kw = h1; //max
            }
            resizedTransform.transform.localScale = new Vector3(kw * w2, kh * h2, 1);
        }
    }


    static string GetTextureFilename()
    {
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

        if (Application.isEditor)
        {
            url = "file://" + S + "/SplashScreens/iPadHighResPortraitSplashScreen1536x2048.png";
        }
        else
        {
            url = "file://" + S + "/logo/logo.jpg";
        }
        #endregion


        Debug.Log("LogoScene texture: " + url);
        return url;
    }


    /// <summary>
    /// If the read fails, it falls back to the background sprite's material texture. If there is no
    /// fallback, it passes null, which finishes the animation at once so the scene load can
    /// activate.
    /// </summary>
    IEnumerator StartDownloadTexture(string url)
    {
        Debug.Log("Start Downloading texsture: " + url);
        var www = new WWW(url);
        yield return www;
        Debug.Log("Finish Downloading: " + url);

        if (www.error != null)
        {
            Debug.Log("Downloading error:" + www.error);
            www.Dispose();
            if (background != null && background.material.mainTexture != null)
            {
                Debug.Log("setting fallback");
                SetTexture((Texture2D)background.material.mainTexture);
            }
            else
            {
                SetTexture(null);
            }
        }
        else
        {
            SetTexture(www.texture);
            www.Dispose();
        }
    }


    void SetTexture(Texture2D mTex)
    {
        // Set before StartAnimation is called, because StartAnimation refuses to run while this is
        // false.
        textureLoaded = true;
        Debug.Log("Setting texture loaded!");

        if (mTex != null)
        {
            backgroundMesh.material.mainTexture = mTex;

            StartAnimation();
        }
        else
        {
            Debug.LogError("texture is null! animationFinished! = true");
            AnimationFinish();
        }
    }


    #region loading

    /// <summary>
    /// With allowSceneActivation false, Unity holds progress at 0.9, so the first loop ends exactly
    /// when loading is done. The bar therefore never draws past 0.9 before it is hidden.
    /// </summary>
    IEnumerator LoadMainMenuAndLogo()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Debug.Log("LoadingMainMenu");
        AsyncOperation async = SceneManager.LoadSceneAsync(1);
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            SetProgress(async.progress);
            yield return null;
        }

        // This guard keeps HideProgress to a single run.
        if (!levelsLoaded)
        {
            HideProgress();
            levelsLoaded = true;
        }
        // Keeps the new scene from replacing this one in the middle of the fade-out.
        while (!animationFinished)
        {
            yield return null;
        }
        Debug.Log("Animation finished and scenes loaded!");

        async.allowSceneActivation = true;
        // Yields until the activated scene has finished switching in.
        yield return async;
    }


    #region logo
    /// <summary>
    /// Runs once: it needs textureLoaded, and it sets animationStarted so any repeat call only
    /// logs. The tween waits FadeTime and then fades black to white over FadeTime, reaching full
    /// white at 2 s. The music timer fires at (1 + 0.5) * 1000 = 1500 ms, halfway through the fade.
    /// Passing true to EventDelegate.Set makes LogoShown fire only once.
    /// </summary>
    public void StartAnimation()
    {
        if (textureLoaded)
        {
            if (!animationStarted)
            {
                animationStarted = true;

                if (!animationFinished)
                {
                    Resize();

                    Debug.Log("Animate Logo color to white");
                    NGUITools.SetActiveSelf(backgroundMesh.gameObject, true);
                    TweenColor tweenColor = TweenColor.Begin(backgroundMesh.gameObject, FadeTime, Color.white);
                    tweenColor.from = Color.black;
                    tweenColor.delay = FadeTime;
                    UIUtils.SetTimeout(() =>
                    {
                        Music.Play(MusicTrackKind.MainMenu, false); //~1.5seconds overlaping
                    }, (int)((FadeTime + 0.5f) * 1000), "LoaderStartMainMenuMusic");

                    EventDelegate.Set(tweenColor.onFinished, LogoShown, true);
                }
                else
                {
                    Debug.Log("Animation already finished :/ no texture?!");
                }
            }
            else
            {
                Debug.LogError("Animation already started!!");
            }
        }
        else
        {
            Debug.LogError("Texture not loaded yet!");
        }
    }

    void LogoShown()
    {
        Debug.Log("Logo shown, start coroutines 5 sec, click and wait for levels");

        StartCoroutine(WaitForShowTime());
        StartCoroutine(WaitingBeforeEndAnimation());
    }

    IEnumerator WaitForShowTime()
    {
        yield return new WaitForSeconds(ShowTime);
        secondsCompleted = true;
        Debug.Log("Seconds completed");
    }
    /// <summary>
    /// Ends when levels are loaded and five seconds have passed or a click happened. If levels load
    /// 3 s after LogoShown, the fade-out starts at 5 s; if they load at 8 s, it starts at 8 s.
    /// </summary>
    IEnumerator WaitingBeforeEndAnimation()
    {
        while (!levelsLoaded || (!secondsCompleted && !clicked))
        {
            yield return null;
        }
        EndAnimation();
    }

    /// <summary>
    /// Fades the logo to transparent white over FadeTime while the corner shrinks. AnimationFinish
    /// then releases the scene activation.
    /// </summary>
    void EndAnimation()
    {
        Debug.Log("Animate Logo color to black");
        TweenColor tweenColor = TweenColor.Begin(backgroundMesh.gameObject, FadeTime, new Color(1, 1, 1, 0));
        HideCorner();
        EventDelegate.Set(tweenColor.onFinished, AnimationFinish, true);
        WasBlackScreen = true;
    }

    void AnimationFinish()
    {
        Debug.Log("Animation finished!");
        animationFinished = true;
    }


    /// <summary>
    /// Shrinks the whole loading object to zero scale instead of deactivating it.
    /// </summary>
    void HideProgress()
    {
        Debug.Log("Hiding Progress - levles loaded!");
        TweenScale.Begin(loadingObject, ScaleTime, Vector3.zero).method = UITweener.Method.EaseIn;
    }
    void HideCorner()
    {
        Debug.Log("Hiding corner - animation is about to finish!!");
        if (cornerObject != null)
            TweenScale.Begin(cornerObject.gameObject, ScaleTime, Vector3.zero).method = UITweener.Method.EaseIn;
    }

    /// <summary>
    /// Grows the corner from zero to its fixed scale. It is activated in the same frame, so the
    /// tween plays from its first step.
    /// </summary>
    void ShowCorner()
    {
        Debug.Log("Showing corner - animation is about to begin.. when texture is ready");
        if (cornerObject != null)
        {
            var t = TweenScale.Begin(cornerObject.gameObject, ScaleTime, Vector3.one * 0.4441571f);
            t.method = UITweener.Method.EaseOut;
            t.from = Vector3.zero;
            NGUITools.SetActiveSelf(cornerObject.gameObject, true);
        }
    }
    #endregion

    #endregion
}
