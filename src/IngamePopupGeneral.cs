/*
 * Holds a popup's show and hide cycle and the shared static list of all popups, which drives
 * stacking, pausing and the back key. StartDefaultAnimation activates the popup, runs AwakeFirst,
 * then PrepareDepth. PrepareDepth takes the game pause, moves the popup to the end of the list,
 * marks it shown, fades it in and offsets its depth. After MaxTickCount frames of Update,
 * RealStartAnimation moves the popup to the centre, and StartAnimationCompleted re-enables input.
 * Close runs SlowHide, which tweens the popup away; when the tween ends it unpauses, calls
 * onClose, runs the popup queue, and deactivates or destroys the object. Subclasses plug in
 * through the virtual hooks, and listeners hear every list or visibility change through
 * onPopupCountChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IngamePopupGeneral : MonoBehaviour
{
    public GameObject AutoFocusButton;
    private AutoFocusButton autoFocusButtonComponent;
    public bool wideScreen = false;
	public int minWideScreenWidth = 0;

    private MainPanel mainPanelForAnimation;
    private SidePanel sidePanelForAnimation;
    public delegate void OnPopupCountChange();
    /// <summary>
    /// SyncVisibility raises this event each time the list membership or a popup's shown flag
    /// changes.
    /// </summary>
    public static event OnPopupCountChange onPopupCountChange;

    /// <summary>
    /// Shared by all popups in registration order. The last entry is treated as the top one by
    /// GetLastVisiblePopup, and the last shown entry by the back key.
    /// </summary>
    public static List<IngamePopupGeneral> popups = new List<IngamePopupGeneral>();

    /// <summary>
    /// Invoked only when the popup is hidden with close set. Cancel clears it first.
    /// </summary>
    internal System.Action onClose;

    /// <summary>
    /// If persistent no destruction is going on.
    /// </summary>
    public bool persistent;

    #region FIELDS
    /// <summary>
    /// popupShown stays true from PrepareDepth until SlowHide starts. popupInHidingProcess is true
    /// only while the hide tween runs.
    /// </summary>
    private bool popupShown = false;
    private bool popupInHidingProcess = false;

    /// <summary>
    /// This is an inactive child BoxCollider. It is switched on to block clicks while the popup
    /// animates.
    /// </summary>
    internal GameObject disableCollider;
    #endregion

    /// <summary>
    /// Sets the depth a new popup's panels are offset by. With no popup visible the offset is 500 +
    /// 290 = 790. Over a visible popup whose depth is 790, it is 790 + 290 = 1080.
    /// </summary>
    private const int PopupStartDepth = 500;
    private const int PopupDepthOffset = 290;
    internal ProgressAbstract currentPlayer;

    internal IngamePopupGeneral parentPopup;
    private bool wasPausedByPopup;

    [NonSerialized]
    private UnityEngine.Object postEffect;

    internal WindowBackgroundCloserGeneral windowBackgroundCloser;
    /// <summary>
    /// After StartDefaultAnimation, Update counts frames and calls RealStartAnimation on the
    /// fourth. A MaxTickCount of 0 starts it at once.
    /// </summary>
    private bool tickPassed = false;
    private bool tickEnabled = false;
    private int tickCount = 0;
    private int MaxTickCount = 4;
    private System.Action onEscAction;
    /// <summary>
    /// Shared across instances, so a back press seen by several popups in one frame closes only one
    /// of them.
    /// </summary>
    private static int lastBackFrame = -1;
    #region Unity


    protected internal virtual GameObject GetPopupParent()
    {
        return null;
    }

	protected void Update()
    {
		// CloseLast is static and acts on the last shown popup, once per frame, whichever instance
		// sees the key.
		if(Utils.BackButtonWasPressed() && lastBackFrame != Time.frameCount)
        {
            lastBackFrame = Time.frameCount;
            CloseLast();
        }
        if(popupShown)
        {
            ManualUpdate();
        }
        // tickCount runs 1, 2, 3, 4. On the fourth Update, tickPassed stops further counting and
        // the real animation starts.
        if (tickEnabled && !tickPassed)
        {
            ++tickCount;
            if (tickCount >= MaxTickCount)
            {
                tickPassed = true;
                RealStartAnimation();
            }
        }
    }

    protected void OnDestroy()
    {
        // Leaving the list raises the count event, so listeners see the destroyed popup gone.
        RemovePopupFromList(this);
        ManualOnDestroy();
    }
    
    #endregion

    /// <summary>
    /// StartDefaultAnimation calls this on every show. That means ManualAwake and ManualStart run
    /// again on each show, not once per object.
    /// </summary>
    protected internal virtual void AwakeFirst()
    {
        mainPanelForAnimation = GetComponentInChildren<MainPanel>();
        sidePanelForAnimation = GetComponentInChildren<SidePanel>();

        ManualAwake();
        ManualStart();
    }

    protected internal virtual bool AutofocusSetFromCode()
    {
        return false;
    }

    protected internal virtual int GetMinVersion()
    {
        return 1;
    }

    protected internal virtual int GetVersion()
    {
        return 1;
    }

    /// <summary>
    /// Returns null when the popup passes both checks. Otherwise it returns the first failing
    /// message: the version check, then a popup with no autofocus button, other buttons present,
    /// and no autofocus set from code.
    /// </summary>
    public string GetIntegrityCheckError()
    {
        if (GetMinVersion() > GetVersion())
        {
            return String.Format("Version {0} is smaller than {1}", GetVersion(), GetMinVersion());
        }
        if (!HasPopupAutoFocus()
            && HasPopupAutoFocusOtherButtons()
            && !AutofocusSetFromCode())
        {
            return "cant detect autofocus";
        }
        return null;
    }

    #region Manual unity
    protected virtual void ManualUpdate() { }
    protected virtual void ManualOnDestroy() { }
    protected virtual void ManualAwake() { }
    protected virtual void ManualStart() { }
    #endregion

    #region Collider and needed objects
    private void RemovePopupFromList(IngamePopupGeneral ingamePopup)
    {
        if(ingamePopup == null)
        {
            return;
        }
        if (popups.Contains(ingamePopup))
        {
            popups.Remove(ingamePopup);
            SyncVisibility();
        }
    }

    private void SyncVisibility()
    {
        if (onPopupCountChange != null)
        {
            onPopupCountChange();
        }
    }
    
    protected internal virtual void SetCollider()
    {
        // Removing before re-adding moves the popup to the end of the list, which the back key and
        // depth code treat as the top.
        RemovePopupFromList(this);

        if (!popups.Contains(this))
        {
            popups.Add(this);
            SyncVisibility();
        }

        if(disableCollider == null)
        {
            disableCollider = new GameObject("DisableCollider");
            // The blocker shares the popup's layer and sits at its origin, so UI raycasts on that
            // layer hit it.
            disableCollider.gameObject.layer = gameObject.layer;

            disableCollider.transform.parent = transform;
            disableCollider.transform.localScale = Vector3.one;
            disableCollider.transform.localPosition = new Vector3(0, 0, 0);

            disableCollider.SetActive(false);

            disableCollider.AddComponent<BoxCollider>();
        }
    }

    #endregion

    #region PAUSE
    protected void Pause()
    {
        // Pauses only if the game is not already paused. The flag records that this popup owns the
        // pause; it passes to a visible popup if this one closes first.
        if(!GlobalLogic.IsPaused() && !wasPausedByPopup)
        {
            GlobalLogic.Pause();
            wasPausedByPopup = true;
        }
        else
        {
        }
    }

    protected void Unpause()
    {
        // Only the pause owner unpauses, and only once no popup is shown. SlowHide clears this
        // popup's own shown flag before calling here, so the popup does not count itself.
        if(wasPausedByPopup && GetVisiblePopupCount() == 0)
        {
            GlobalLogic.Unpause();
            wasPausedByPopup = false;
        }
        else
        {
            if (wasPausedByPopup && GetVisiblePopupCount() > 0)
            {
                // Find returns the first shown popup in list order, which then takes over the
                // pause.
                popups.Find(p => p.popupShown).wasPausedByPopup = true;
                wasPausedByPopup = false;
            }
        }
    }
    #endregion
    
    protected void RestoreState()
    {
    }
    
    internal GameObject GetAnimationObject()
    {
        // Animations move the MainPanel child when one exists, and the whole popup otherwise.
        if(mainPanelForAnimation != null)
        {
            return mainPanelForAnimation.gameObject;
        }
        return gameObject;
    }

	public GameObject GetGameObject()
    {
        // Unity's overloaded equality makes this true for a destroyed component, even though the
        // C# reference is still set.
        if (this == null || gameObject == null)
        {
            Debug.LogWarning("GameObject || this = null for " + GetType().Name);
            return null;
        }
        return this.gameObject;
    }
	
	/// <summary>
    /// Start popup animation
    /// </summary>
    internal void StartAnimation()
    {
        StartDefaultAnimation();
    }
    internal void SetAutoFocusButton(GameObject newAutoFocusButton)
    {
        if(autoFocusButtonComponent != null)
        {
            autoFocusButtonComponent.RemoveAutofocus();
        }
        AutoFocusButton = newAutoFocusButton;
        StartAutoFocusButtonAnimation();
    }
    
	internal void PrepareDepth(bool calculateDepth = true)
    {
        var depth = 0;
        if(calculateDepth)
        {
            // The depth is read before popupShown is set, so the popup being prepared is not
            // counted as the last visible one. With calculateDepth false the offset is 0.
            depth = GetLastDepth() + PopupDepthOffset;
        }

        UICamera.selectedObject = null;
        StartAutoFocusButtonAnimation();

        ButtonScaling.ResetDelay();
        Pause();
        // SetCollider must run before the fade and ApplyDepth, because subclasses collect their
        // panels there.
        SetCollider();
        BeforeStartAnimation();
        popupShown = true;
        SyncVisibility();

        TweenPanelAlphaAnimationStart();
        
        ApplyDepth(depth);
        
        // The returned effect is kept so SlowHide can remove the same one.
        postEffect = GuiSettings.AddPostEffect(postEffect);
        
        PrepareAnimation();
    }

    protected internal virtual void TweenPanelAlphaAnimationEnd()
    {
    }
    protected internal virtual void TweenPanelAlphaAnimationStart()
    {
    }
    
    protected internal virtual GameObject GetAutoFocusButton()
    {
        return AutoFocusButton;
    }

    private void StartAutoFocusButtonAnimation()
    {
        var btn = GetAutoFocusButton();
        autoFocusButtonComponent = global::AutoFocusButton.Set(btn);
    }    
    
    internal void PrepareAnimation()
    {
        DisableButtons();
        // Input stays blocked from here until StartAnimationCompleted re-enables it.
        GuiSettings.SetStartPosition(GetAnimationObject().transform, mainPanelForAnimation);
        if (sidePanelForAnimation != null)
        {
            sidePanelForAnimation.transform.localPosition = sidePanelForAnimation.GetStartPosition();
        }
    }

    internal void StartDefaultAnimation()
    {
        GetGameObject().SetActive(true);
        AwakeFirst();
        PrepareDepth();
        if (MaxTickCount != 0)
        {
            tickCount = 0;
            tickEnabled = true;
            tickPassed = false;
        }
        else
        {
            RealStartAnimation();
        }
    }

    protected internal virtual void RealStartAnimation(bool useAnimation =true)
    {
        // Guards against a delayed tick firing after the popup was already hidden or began hiding.
        if(IsPopupNotShownOrInHidingProcess())
        {
            Debug.LogWarning("Popup " + gameObject.name + " is not shown or already in iding process! Shown: "+ popupShown + " In hiding: " + popupInHidingProcess);
            return;
        }

        GetGameObject().SetActive(true);
        tickEnabled = false;
        tickPassed = true;
       
        Vector3 toPos = Vector3.zero;
        if (useAnimation)
        {
            // popup always must show in center of screen
            GuiSettings.StartPopupMovement(GetAnimationObject(), toPos, StartAnimationCompleted);
        }
        else
        {
            GetAnimationObject().transform.localPosition = toPos;
            StartAnimationCompleted();
        }
        
        // Re-lays out every popup, since the stack changed.
        ResetPopupPositions();
        if(GuiSettings.HasPopupScaleAnimation())
        {
            Debug.LogError("scale");
            TweenScale tweener = TweenScale.Begin(GetAnimationObject(), .3F, Vector3.one);
            tweener.from = new Vector3(0.7f, 1, 1);
            GuiSettings.SetEaseMethod(tweener, UITweener.Method.BubblingIn);
        }
        EnableGameObject();
    }
    internal void StartAnimationCompleted()
    {
        // Only the focused popup reveals its side panel. This method is also the tile-move
        // callback in ResetPopupPositions, so it can run once per relayout.
        if(IsInFocus()
            && sidePanelForAnimation != null)
        {
            sidePanelForAnimation.Show();
        }

        EnableButtons();

        AfterStartAnimation();
    }

    private void EnableGameObject()
    {
        if (GetGameObject() != null)
        {
        }
    }

    private void DisableGameObject()
    {
        if (GetGameObject() != null)
        {
            NGUITools.SetActiveSelf(GetGameObject(), false);
        }
    }

    protected internal virtual void ApplyDepth(int depthIndex)
    {
        
    }
    
    protected internal virtual void ApplyDepth(Transform subtree)
    {
       
    }

    protected virtual void AfterStartAnimation()
    {

    }

    public static void CloseAllButThis(IngamePopupGeneral currentPopup)
    {
        foreach(IngamePopupGeneral popup in popups)
        {
            // Popups are matched by GameObject. Closing one that is not shown, or is already
            // hiding, only logs a warning in SlowHide.
            if(popup.gameObject != currentPopup.gameObject)
            {
                popup.Close();
            }
        }
    }

    protected virtual void BeforeStartAnimation()
    {
        
    }

    private void AddUIButtonKeys()
    {
    }
    
    protected virtual void BeforeClose()
    {
        
    }

    public bool IsActive()
    {
        return gameObject.activeSelf && popupShown;
    }

    public bool IsActiveForMove()
    {
        return IsActive() && !popupInHidingProcess;
    }
    
    internal bool IsPopupNotShownOrInHidingProcess()
    {
        return !popupShown || popupInHidingProcess;
    }
	public void SlowHide(bool close = false)
    {
        if(this == null)
        {
            Debug.LogWarning("Popup already terminated! Cannot slowHide");
            return;
        }

        // Return early so a second Close during the hide tween does not start another hide.
        if(IsPopupNotShownOrInHidingProcess())
        {
            Debug.LogWarning("Not Hiding popup " + popupShown + "-" + popupInHidingProcess + " - " + transform.name);
            return;
        }

        BeforeClose();
        GuiSettings.RemovePostEffect(postEffect);

        if(popupShown
            || popupInHidingProcess)
        {

            popupShown = false;
            SyncVisibility();
            popupInHidingProcess = true;
            DisableButtons();

            TweenPanelAlphaAnimationEnd();
            
            Vector3 fromPos = GetAnimationObject().transform.localPosition;
            // The popup slides by the close offset, with y capped at the UI root height. For
            // example, from y 0 with an offset of 2000 and a root height of 1280, it stops at
            // 1280.
            Vector3 toPos = fromPos + new Vector3(GuiSettings.ShowHidePositionCloseX(), GuiSettings.ShowHidePositionCloseY(), 0);
            toPos.y = Mathf.Min(toPos.y, GuiBase.GetUIRootHeight());

            if (sidePanelForAnimation != null)
            {
                sidePanelForAnimation.Hide();
            }
            
            if(windowBackgroundCloser != null)
            {
                // little hack to avoid windowBackgroundCloser to be destroyed before background window is closed
                // and we cannot count popups to align the position of background window
                windowBackgroundCloser.EndAnimation(0.3f);
            }


            var tweener = TweenPosition.Begin(GetAnimationObject(), 0.3f, toPos);
            tweener.from = fromPos;
            GuiSettings.SetEaseMethod(tweener, UITweener.Method.BubblingOut);

            if (GuiSettings.HasPopupScaleAnimation())
            {
                TweenScale tweenerScale = TweenScale.Begin(GetAnimationObject(), .3F, new Vector3(0.7f, 1, 1));
                GuiSettings.SetEaseMethod(tweenerScale, UITweener.Method.BubblingOut);
            }

            tweener.onFinished.Clear();
            EventDelegate.Set(tweener.onFinished, delegate ()
            {
                // Captured before any destroy. GetGameObject returns null and logs if the popup is
                // already gone.
                GameObject tmpGameObject = GetGameObject();

                popupInHidingProcess = false;
                Unpause();

                if (close 
					&& onClose != null)
                { 
                    onClose();
                }

                // The queue runs only once no popup counts as shown, so a queued popup opens after
                // this one stops being shown.
                IngamePopupQueue.RunPopupQueue();


                if (tmpGameObject == null)
                {
                    Debug.LogError("Game object already is null!");
                    return;
                }
                else
                {
                    NGUITools.SetActiveSelf(tmpGameObject, false);
                    // A persistent popup is only deactivated. It stays in the list and is still
                    // counted by GetAllPopupCount.
                    if (close && !persistent)
                    {
                        NGUITools.Destroy(tmpGameObject);
                        RemovePopupFromList(this);
                    }
                }

                ResetPopupPositions();
            }, true);

            GuiSettings.PlayClosePopupSound();
        }
        else
        {
            DisableGameObject();
            if (close)
            {
                if (onClose != null)
                {
                    onClose();
                }
                if (!persistent)
                {
                    NGUITools.Destroy(GetGameObject());
                }
            }
        }
    }
    
    /// <summary>
    /// Closes popup and don't call onClose. 
    /// </summary>
    public void Cancel()
    {
        onClose = null;
        Close();
    }

    public void Close()
    {
        // Hides the banner on every close, before the hide animation starts.
        ZenmerexHelper.HideBanner(); // should stop showing at this moment because now only popups use it.
        SlowHide(true);
    }

    protected internal virtual void DisableButtons()
    {
        if(disableCollider != null)
        {
            disableCollider.SetActive(true);
        }
        else
        {
            Debug.LogWarning("disable collider not found!");
        }
    }

    protected void EnableButtons()
    {
        if (disableCollider != null)
        {
            disableCollider.SetActive(false);
        }
        else
        {
            Debug.LogWarning("disable collider not found!");
        }
    }
    #region static

    private int GetLastDepth()
    {
        // Starts from the last list entry and keeps the last one that is shown and not hiding. If
        // none qualifies, the base depth 500 is used.
        if(GetVisiblePopupCount() > 0)
        {
            IngamePopupGeneral lastPopup = popups[popups.Count - 1];
            foreach (var popup in popups)
            {
                if (popup.popupShown 
                    && !popup.popupInHidingProcess)
                {
                    lastPopup = popup;
                }
            }
            if(lastPopup.IsPopupNotShownOrInHidingProcess())
            {
                return PopupStartDepth;
            }
            else
            {
                return lastPopup.GetCurrentDepth();
            }
        }
        return PopupStartDepth;
    }

    protected internal virtual int GetCurrentDepth()
    {
        return 0;
    }

    private static void CloseLast()
    {
        if(popups.Count > 0)
        {
            // Takes the last shown entry, if any.
            IngamePopupGeneral lastPopup = popups.FindLast(p => p.popupShown);
            if (lastPopup != null)
            {
                lastPopup.OnEscape();
            }
            else
            {
            }
        }
        else
        {
            Debug.Log("No popups found!");
        }
    }

    internal void SetOnEscapeAction(Action toMapButton)
    {
        onEscAction = toMapButton;
    }

    private void OnEscape()
    {
        // ESC runs the custom action if one is set. Failing that, it closes the popup when it has
        // close buttons or an onClose callback.
        if(onEscAction != null)
        {
            Debug.Log("Executing on ESC command for "+name);
            onEscAction();
        }
        else if(CloseButtonsExists() 
            || onClose != null)
        {
            Close();
        }
        else
        {
            Debug.Log("Unable to close via-Esc");
        }
    }

    protected internal virtual bool CloseButtonsExists()
    {
        return false;
    }
    
    protected internal virtual bool HasPopupAutoFocusOtherButtons()
    {
        return false;
    }

    /// <summary>
    /// Popups in their hide tween are not counted, since popupShown was already cleared.
    /// </summary>
    public static int GetVisiblePopupCount()
    {
        if(popups.Count == 0)
        {
            // no popups
            return 0;
        }
        int visiblePopupCount = 0;
        foreach (var popup in popups)
        {
            if (popup.popupShown)
            {
                visiblePopupCount++;
            }
        }
        return visiblePopupCount;
    }

    public static int GetAllPopupCount()
    {
        return popups.Count;
    }

    #endregion
    
    /// <summary>
    /// Returns the last list entry whether or not it is shown.
    /// </summary>
    public static IngamePopupGeneral GetLastVisiblePopup()
    {
        // Assumes a non-empty list.
        return popups[popups.Count - 1];
    }

    public static bool PopupsShown()
    {
        // The in-game options panel also counts as a shown popup, except in the one-level case.
        // This counts for the popup queue too.
        if (The.scenesLogic.IsGameScene() && ConfigPanel.instance != null && ConfigPanel.instance.optionPanelShown && !ConfigPanel.instance.IsOneLevel())
        {
            return true;
        }
        return GetVisiblePopupCount() > 0;
    }
    private static void ResetPopupPositions()
    {
        // Each popup re-applies its autofocus button first.
        foreach(var popup in popups)
        {
            popup.StartAutoFocusButtonAnimation();
        }
        if (GuiSettings.EnabledPopupTiles())
        {
            // With tiles on, active popups get indices counting down in list order. For example,
            // three active popups get 2, 1 and 0, the last in the list taking 0. Side panels are
            // hidden on every popup except the one at 0.
            int i = 0;
            List<IngamePopupGeneral> activePopups = new List<IngamePopupGeneral>();
            foreach (var popup in popups)
            {
                if (popup.IsActiveForMove())
                {
                    i++;
                    activePopups.Add(popup);
                }
            }
            i--;
            foreach (var popup in activePopups)
            {
                GuiSettings.StartTilesMove(popup.GetAnimationObject(), i, false, popup.StartAnimationCompleted);
                if (popup.sidePanelForAnimation != null && i !=0)
                {
                    popup.sidePanelForAnimation.Hide();
                }
                --i;
            }
        }
    }

    private bool IsInFocus()
    {
        // With tiles on, only the last popup active for move is in focus, the one whose side panel
        // ResetPopupPositions keeps. With tiles off, it is always true.
        if (GuiSettings.EnabledPopupTiles())
        {
            // The last active-for-move entry is the one ResetPopupPositions places at index 0.
            return popups.FindLast(p => p.IsActiveForMove()) == this;
        }
        return true;
    }
	
    public void Reset()
    {
        // Only logs the popup name and changes no state.
        Debug.Log("Resetting popup:" + name);
    }

    public void SetAsPreloaded()
    {
        Debug.Log("SetAsPreloaded popup:" + name);
        // Places the popup 100000 units out on every axis, away from view.
        transform.localPosition = Vector3.one * 100000;
    }

    internal bool HasPopupAutoFocus()
    {
		if (AutoFocusButton != null)
		{
			return true;
		}
		return false;
    }
}
