/*
 * Lays out and drives an NGUI settings menu with two levels. The first level is a row of buttons
 * that is always laid out horizontally. The second level sits inside optionsPanel, which the
 * options button opens and closes with scale and alpha tweens. RealignButtons is the shared entry
 * point: Awake, Start, the static Sync, ShowSecondLevel and every edit-mode Update run it. In Play
 * mode it refreshes each assigned button or slider, then repositions the active children of
 * firstButtonList and secondButtonList. The static instance, set in Play-mode Awake, is how other
 * components reach the panel, and optionPanelShown records whether the second level is open so
 * toggling and the back key know which way to go.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor, which is how the layout and the edit-time
/// tools below are applied without entering Play mode.
/// </summary>
[ExecuteInEditMode]
public class ConfigPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Play-mode Awake; while it is null the static Sync does nothing.
    /// </summary>
    public static ConfigPanel instance;
    #region Level 1
    /// <summary>
    /// When true, row layouts are shifted so the row is centered on the parent's origin; the arc
    /// layout ignores it.
    /// </summary>
    public bool alignFromCenter = true;
    /// <summary>
    /// Per-button step for the first row: x is the horizontal spacing, and y, zero by default,
    /// would add a vertical step per button.
    /// </summary>
    public Vector2 firstButtonSize = new Vector2(110f, 0f);
    #endregion

    #region Level 2
    /// <summary>
    /// Radii of the second-level arc: x scales the sine (horizontal) part and y the cosine
    /// (vertical) part. When alignHorizontal is true, these values are used as the per-button row
    /// step instead.
    /// </summary>
    public Vector2 secondButtonSize = new Vector2(205f, 205f);
    /// <summary>
    /// x is the arc's angular span in degrees and y its starting angle in degrees, measured from
    /// straight up toward +x. The default spreads buttons over a quarter circle starting at the
    /// top.
    /// </summary>
    public Vector2 secondRadial = new Vector2(90f, 0f);
    #endregion
    /// <summary>
    /// Each of these optional references is refreshed by SyncButtons in Play mode, and an
    /// unassigned one is skipped. exitButton also decides how the back key behaves in Update.
    /// </summary>
    public CustomLanguageButton smallLanguageButton;
    public FullscreenButton fullscreenButton;
    public HelpButton helpButton;
    public ScreenShotButton screenshotButton;
    public MusicVolumeSlider musicToggleButton;
    public GenericVolumeSlider soundToggleButton;
    public VoicesVolumeSlider voiceToggleButton;
    public RateGameButton rateGameButton;
    public StarringButton starringButton;
    public MoreGamesButton moreGamesButton;
    public LeaderboardsButton leaderboardsButton;
    public AchievementsButton achievementsButton;
    public RemoveAdsButton removeAdsButton;
    public ConfigButton configButton;
    public VideoAdButton videoAdButton;
    public ExitButton exitButton;
    public FacebookGroupButton facebookGroupButton;
    public OkGroupButton okGroupButton;

    /// <summary>
    /// Only active, non-null entries are laid out, in list order; inactive ones keep their last
    /// position.
    /// </summary>
    public List<Transform> firstButtonList;
    public List<Transform> secondButtonList;

    public UIButton optionsButton;
    public GameObject optionsPanel;
    public WindowBackgroundCloserGeneral backgroundFade;
    /// <summary>
    /// Chooses between row layout and arc layout for the second level only; the first level is
    /// always a row.
    /// </summary>
    public bool alignHorizontal;

    /// <summary>
    /// Set by ShowSecondLevel and cleared by HideSecondLevel before its fade ends, so a toggle
    /// during the fade-out reopens the panel.
    /// </summary>
    internal bool optionPanelShown = false;
    /// <summary>
    /// Handle returned by GuiSettings.AddPostEffect and handed back to RemovePostEffect when the
    /// panel hides.
    /// </summary>
    Object postEffect;

    //------------------------------------------------------------------------
    //In edit-mode utility
    public GameObject GenerateAllSecondLevel;
    public GameObject GenerateAllFirstLevel;
    public bool checkComponents;
    //------------------------------------------------------------------------

    public string GetIntegrityCheckError()
    {
        // Reports only the first failing check, and null means none failed; an unassigned
        // reference passes every check that depends on it.
        if (optionsButton != null && configButton != null && optionsButton.gameObject == configButton.gameObject) {
            return "Config and options button must not be SAME GameObject!!!";
        }
        if (optionsButton != null && optionsPanel == null) {
            return "No option panel shown!";
        }
        if (configButton != null && optionsPanel == null && !configButton.noConfigPanel) {
            return "Config Button is not set to 'noConfigPanel' = false";
        }
        return( null);
    }
    /// <summary>
    /// Returns true, meaning there is no second level to open, when secondButtonList has no active
    /// non-null entry. With active entries it still returns true, after logging an error, if
    /// optionsButton or optionsPanel is missing. Toggle, show, hide and the back key all use this
    /// to decide whether a panel exists.
    /// </summary>
    internal bool IsOneLevel()
    {
        List<Transform> visibleList = new List<Transform>();
        foreach (Transform item in secondButtonList)
        {
            if (item != null && item.gameObject.activeSelf)
            {
                visibleList.Add(item);
            }
        }
        if (visibleList.Count == 0)
        {
            return true;
        }
        if (optionsButton == null)
        {
            Debug.LogError("No options button found!");
            return true;
        }
        if (optionsPanel == null)
        {
            Debug.LogError("No optionsPanel found!");
            return true;
        }
        return false;
    }
    /// <summary>
    /// The editor tools run first, only outside Play mode; then buttons are refreshed and both
    /// levels are repositioned. Refreshing comes before layout, because layout places only the
    /// buttons that are active at that moment.
    /// </summary>
    void RealignButtons()
    {
        if (!Application.isPlaying)
        {
            if(GenerateAllSecondLevel!=null){
                GenerateButtons(GenerateAllSecondLevel,true);
                // Cleared so the generator runs once per assignment rather than on every editor
                // frame.
                GenerateAllSecondLevel = null;
            }
            if(GenerateAllFirstLevel!=null){
                GenerateButtons(GenerateAllFirstLevel,false);
                GenerateAllFirstLevel = null;
            }
            if(checkComponents){
                CheckComponents();
                checkComponents = false;
            }
        }

        SyncButtons();
        // The first level always uses row layout and no arc settings.
        AlignButtons(
            firstButtonList,
            firstButtonSize,
            Vector2.zero,
            true, 
            alignFromCenter
            );
        AlignButtons(
            secondButtonList,
            secondButtonSize,
            secondRadial,
            alignHorizontal, 
            alignFromCenter);
    }
    /// <summary>
    /// Does nothing outside Play mode, so editor realignment only moves buttons. The three sliders
    /// are refreshed through Sync, the other buttons through SyncInternal.
    /// </summary>
    void SyncButtons()
    {
        if (!Application.isPlaying) {
            return;
        }
        if(smallLanguageButton!=null) {
            smallLanguageButton.SyncInternal();
        }
        if(fullscreenButton!=null) {
            fullscreenButton.SyncInternal();
        }
        if(screenshotButton!=null) {
            screenshotButton.SyncInternal();
        }
        if(moreGamesButton!=null) {
            moreGamesButton.SyncInternal();
        }
        if(removeAdsButton!=null) {
            removeAdsButton.SyncInternal();
        }
        if(leaderboardsButton!=null) {
            leaderboardsButton.SyncInternal();
        }
        if(achievementsButton!=null) {
            achievementsButton.SyncInternal();
        }
        if(rateGameButton!=null) {
            rateGameButton.SyncInternal();
        }
        if(videoAdButton!=null) {
            videoAdButton.SyncInternal();
        }
        if(starringButton!=null) {
            starringButton.SyncInternal();
        }
        if(facebookGroupButton!=null) {
            facebookGroupButton.SyncInternal();
        }
        if(okGroupButton!=null) {
            okGroupButton.SyncInternal();
        }
        if(helpButton!=null) {
            helpButton.SyncInternal();
        }
        if(configButton!=null) {
            configButton.SyncInternal();
        }
        if(exitButton!=null) {
            exitButton.SyncInternal();
        }
        if(soundToggleButton!=null) {
            soundToggleButton.Sync();
        }
		if(musicToggleButton!=null) {
            musicToggleButton.Sync();
        }
		if(voiceToggleButton!=null) {
            voiceToggleButton.Sync();
        }
    }
    void GenerateButtons(GameObject parent,bool second)
    {
    }
    void CheckComponents()
    {
    }
    /// <summary>
    /// Adds only the components that are missing, so a second call on the same object adds nothing.
    /// </summary>
    void AddButtonScript(GameObject buttonGameObject)
    {
        if (buttonGameObject.GetComponent<UIButton>() == null)
        {
            buttonGameObject.AddComponent<UIButton>();
        }
        if (buttonGameObject.GetComponent<UIButtonScale>() == null)
        {
            buttonGameObject.AddComponent<UIButtonScale>();
        }
        if (buttonGameObject.GetComponent<BoxCollider>() == null)
        {
            buttonGameObject.AddComponent<BoxCollider>();
        }
    }
    /// <summary>
    /// Creates a child of parent with identity local position, rotation and scale, on the parent's
    /// layer. A sprite from the default atlas is added only when spriteName is non-empty, the new
    /// transform is appended to list when one is given, and the button components are added unless
    /// addButtonScript is false.
    /// </summary>
    GameObject GenerateButton(GameObject parent, string spriteName, string goName, List<Transform> list,bool addButtonScript = true)
    {
        UIAtlas atlas = GuiSettings.GetDefaultAtlas();
        GameObject buttonGameObject = new GameObject();
        buttonGameObject.name = goName;
        buttonGameObject.transform.parent = parent.transform;
        buttonGameObject.transform.localPosition = Vector3.zero;
        buttonGameObject.transform.localRotation = Quaternion.identity;
        buttonGameObject.transform.localScale = Vector3.one;
        buttonGameObject.layer = parent.layer;
        if(!string.IsNullOrEmpty(spriteName)){
        UISprite buttonSprite = buttonGameObject.AddComponent<UISprite>();
        buttonSprite.atlas = atlas;
        buttonSprite.spriteName = spriteName;
        buttonSprite.autoResizeBoxCollider = true;
        buttonSprite.MakePixelPerfect();
        }
        if (list != null)
        {
            list.Add(buttonGameObject.transform);
        }
        if(addButtonScript){
            AddButtonScript(buttonGameObject);
        }
        return buttonGameObject;
    }
    /// <summary>
    /// Filters to non-null, active items before layout, so hidden buttons leave no gap; a null list
    /// lays out nothing.
    /// </summary>
    static void AlignButtons(IEnumerable<Transform> buttonList, Vector2 buttonSize, Vector2 radial, bool alignHorizontal, bool alignFromCenter)
    {
        List<Transform> visibleList = new List<Transform>();
        if (buttonList != null)
        {
            foreach (Transform item in buttonList)
            {
                if (item != null && item.gameObject.activeSelf)
                {
                    visibleList.Add(item);
                }
            }
        }
        if (alignHorizontal)
        {
            AlignHorizontal(visibleList, buttonSize, alignFromCenter);
        }
        else
        {
            AlignRadial(visibleList, buttonSize,radial);
        }
    }

    /// <summary>
    /// Places button k of n at theta = k/(n-1) times radial.x degrees plus radial.y degrees, with x
    /// = buttonSize.x·sin(theta) and y = buttonSize.y·cos(theta). With the defaults (90, 0) and
    /// radii 205, three buttons land at (0, 205), about (145, 145) and (205, 0). A single button
    /// gets theta = radial.y, because the divisor is clamped to 1.
    /// </summary>
    static void AlignRadial(List<Transform> list, Vector2 buttonSize,Vector2 radial)
    {
        int count = 0;
        foreach (Transform item in list)
        {
            // 180 / radial.x makes PI / radialMultiplier equal radial.x converted to radians.
            float radialMultiplier = 180 / radial.x;
            float radialOffset = (radial.y * Mathf.PI) / 180;
            float theta = ((float)count / Mathf.Max(1, list.Count - 1)) * (Mathf.PI / radialMultiplier) + radialOffset;
            float x = buttonSize.x * Mathf.Sin(theta);
            float y = buttonSize.y * Mathf.Cos(theta);
            item.localPosition = new Vector3(
                    x,
                    y,
                    0);
            count++;
        }
    }
    /// <summary>
    /// Button i goes to (i·size.x, i·size.y). With fromCenter, x is shifted back by half the row
    /// width so the row centers on x = 0, while y is not shifted. For three buttons at step 110
    /// that gives x = -110, 0, 110, or 0, 110, 220 without centering.
    /// </summary>
    static void AlignHorizontal(List<Transform> list, Vector2 buttonSize, bool fromCenter)
    {
        int index = 0;
        int length = list.Count;
        foreach (Transform item in list)
        {
            float x = buttonSize.x * index;
            float y = buttonSize.y * index;
            if (fromCenter)
            {
                item.localPosition = new Vector3(
                    x - ((length - 1) / 2f) * buttonSize.x,
                    y - 0,
                    0);
            }
            else
            {
                item.localPosition = new Vector3(
                    x - 0,
                    y - 0,
                    0);
            }
            index++;
        }
    }
	
	/// <summary>
	/// The back key is handled only when no popup is showing or none is visible. With no exitButton
	/// it quits at once. With a second level present, the first press opens the options panel and a
	/// press while it is open quits. A single-level menu quits on the first press.
	/// </summary>
	void Update ()
    {
        if (!IngamePopupGeneral.PopupsShown() || IngamePopupGeneral.GetVisiblePopupCount() == 0)
        {
            if (Utils.BackButtonWasPressed())
            {
                // nasty hack (for now) - it will seldom happen where there is no exitButton (in most cases, it has been deactivated on PC or WebPlayer)...
                if(exitButton == null) {
                    ExitButton.QuitGame();
                } else if (!IsOneLevel()) {
                    if (!optionPanelShown)
                    {
                        ShowSecondLevel();
                    }
                    else
                    {
                        ExitButton.QuitGame();
                    }
                }
                else
                {
                    ExitButton.QuitGame();
                }
            }
        }
        // In the editor, every frame re-runs the layout and the one-shot tools.
        if (!Application.isPlaying)
        {
            RealignButtons();
        }
    }
	/// <summary>
	/// In Play mode, Awake registers the instance, wires the options button and starts the panel
	/// hidden: alpha zero, background fade disabled and the panel inactive. The first
	/// ShowSecondLevel therefore fades it in from nothing.
	/// </summary>
	void Awake () {
	    if (Application.isPlaying)
	    {
	        instance = this;
	        CustomLocalization.Check();
	        if (optionsButton != null)
	        {
	            // EventDelegate.Set replaces any onClick handlers already on the options button.
	            EventDelegate.Set(optionsButton.onClick, ToggleSecondLevel);
	        }
	        if (optionsPanel != null)
	        {
	            UIPanel optionPanel = optionsPanel.GetComponent<UIPanel>();
	            if (optionPanel != null)
	            {
	                optionPanel.alpha = 0;
	            }
	            UIWidget optionWidget = optionsPanel.GetComponent<UIWidget>();
	            if (optionWidget != null)
	            {
	                optionWidget.alpha = 0;
	            }
	        }
	        if (backgroundFade != null)
	        {
	            backgroundFade.Disable();
	        }
	        if (optionsPanel != null)
	        {
                NGUITools.SetActiveSelf(optionsPanel.gameObject, false);
	        }
   	    }
        // Also runs in edit mode, so layout applies as soon as the component loads in the editor.
        RealignButtons();
	}
    /// <summary>
    /// Lets other code refresh and relayout the panel; nothing happens until a Play-mode instance
    /// exists.
    /// </summary>
    public static void Sync()
    {
        if (instance != null)
        {
            instance.RealignButtons();
        }
    }
	void Start () {
        RealignButtons();
	}

    /// <summary>
    /// No effect when IsOneLevel is true; otherwise flips between show and hide according to
    /// optionPanelShown.
    /// </summary>
    internal void ToggleSecondLevel()
    {
        if (!IsOneLevel())
        {
            if (!optionPanelShown)
            {
                ShowSecondLevel();
            }
            else
            {
                HideSecondLevel();
            }
        }
    }

    /// <summary>
    /// With instant set, the panel snaps to half scale, zero alpha and inactive. Otherwise scale
    /// tweens to 0.5 and alpha to 0 over 0.2 s, and a one-shot onFinished handler deactivates the
    /// panel. Both paths leave scale at 0.5, the value ShowSecondLevel tweens from. The shown flag
    /// and post effect are cleared at once, before any tween finishes.
    /// </summary>
    internal void HideSecondLevel(bool instant=false)
    {
        if (IsOneLevel())
        {
            return;
        }

        if (instant)
        {
            if (backgroundFade != null)
            {
                backgroundFade.Disable();
            }
            
            if (optionsPanel != null)
            {
                optionsPanel.transform.localScale = Vector3.one*0.5f;
                UIPanel optionPanel = optionsPanel.GetComponent<UIPanel>();
                if (optionPanel != null)
                {
                    optionPanel.alpha = 0;
                }
                UIWidget optionWidget = optionsPanel.GetComponent<UIWidget>();
                if (optionWidget != null)
                {
                    optionWidget.alpha = 0;
                }
                NGUITools.SetActiveSelf(optionsPanel.gameObject, false);
            }
        }
        else
        {
            if (backgroundFade != null)
            {
                backgroundFade.SlowHide(0.2f);
            }
            if (optionsPanel != null)
            {
                TweenScale t = TweenScale.Begin(optionsPanel, 0.2f, Vector3.one*0.5f);
                t.method = UITweener.Method.EaseIn;
                TweenAlpha tAlpha = TweenAlpha.Begin(optionsPanel, 0.2f, 0);
                EventDelegate.Set(tAlpha.onFinished, delegate
                    {
                        NGUITools.SetActiveSelf(optionsPanel.gameObject, false);
                    },true);
            }
        }
        optionPanelShown = false;
        GuiSettings.RemovePostEffect(postEffect);
    }

    /// <summary>
    /// Relayouts first so buttons are placed before they appear. It then grows the panel from half
    /// scale to full with a 0.6 s bounce while fading alpha to 1, and runs the background fade over
    /// the same 0.6 s.
    /// </summary>
    void ShowSecondLevel()
    {
        if (IsOneLevel())
        {
            Debug.Log("Not showing panel - is alwaysShow already");
            return;
        }
        RealignButtons();
        if (backgroundFade != null)
        {
            backgroundFade.StartAnimation(0.6f);
        }

        if (optionsPanel != null)
        {
            TweenScale t =  TweenScale.Begin(optionsPanel, 0.6f, new Vector3(1, 1, 1));
            t.from = Vector3.one * 0.5f;
            t.method = UITweener.Method.BounceIn;
            // Activated before the alpha tween starts, since Awake and HideSecondLevel leave the
            // panel inactive.
            NGUITools.SetActiveSelf(optionsPanel.gameObject, true);
            TweenAlpha tAlpha = TweenAlpha.Begin(optionsPanel, 0.6f, 1);
            EventDelegate.Set(tAlpha.onFinished, delegate
                {
                }, true);
        }
        optionPanelShown = true;
        // The returned handle replaces the stored one and is what HideSecondLevel later removes.
        postEffect = GuiSettings.AddPostEffect(postEffect);
    }
}
