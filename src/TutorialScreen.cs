/*
 * Single tutorial popup spawned from a prefab in GamePrefabsAbstract. ShowPopup closes any current
 * popup and asks the prefab whether it supports the requested kind. It then spawns a copy under
 * the popup parent, selects the kind, places its panel above or below by pivot and starts the
 * entry animation. Update's tick counter delays the entry movement by a few frames. Close fades
 * and slides the popup out, calls onClose when the tween ends and then destroys the object.
 */
using System;
using UnityEngine;

public class TutorialScreen : MonoBehaviour 
{
    /// <summary>
    /// Holds the latest spawned popup; CloseTutorialPopup works on it.
    /// </summary>
    public static TutorialScreen popup;

    public System.Action onClose;

    public Vector2 topPosition;
    public Vector2 bottomPosition;
    public Vector2 leftPosition;
    public Vector2 rightPosition;

    private bool popupInHidingProcess;
    private bool popupShown = true;

    protected virtual void CloseAll()
    {
    }

    public static bool ShowPopup(TutorialKind tutorialKind, Vector3 offset, System.Action onClose = null)
    {
        // Converts the world point to viewport space and takes the NGUI pivot of that region, so a
        // point near the top of the screen gives a top pivot.
        UIWidget.Pivot pivot = NGUIMath.GetPivot(Camera.main.WorldToViewportPoint(offset));
        return ShowPopup(tutorialKind, pivot, onClose);
    }

    public static bool ShowPopup(TutorialKind tutorialKind, UIWidget.Pivot pivot = UIWidget.Pivot.Center, System.Action onClose = null) 
    {
        if (GamePrefabsAbstract.instanceAbstract == null || GamePrefabsAbstract.instanceAbstract.tutorialScreen == null)
        {
            Debug.LogError("TutorialScreen in gamePrefabs is missing");
            // onClose still runs when the prefab is missing, so callers waiting for the tutorial
            // to end are not left waiting.
            if (onClose != null) onClose();
            return false;
        }

        CloseTutorialPopup();

        // The prefab is asked, not a copy, so an unsupported kind returns false without spawning
        // anything.
        if (GamePrefabsAbstract.instanceAbstract.tutorialScreen.HasTutorialKind(tutorialKind))
        {
            popup = NGUITools.AddChild(GuiBase.GetPopupParent(), GamePrefabsAbstract.instanceAbstract.tutorialScreen.gameObject).GetComponent<TutorialScreen>();

            popup.SetTutorialKind(tutorialKind);
            popup.SetOffset(pivot);
            popup.onClose = onClose;
            popup.StartAnimation();
            NGUITools.SetActiveSelf(popup.gameObject, true);
            return true;
        }
        else
        {
            return false;
        }
    }

    

    public static void CloseTutorialPopup()
    {
        if (popup != null)
        {
            Debug.Log("Closing tutorial popup!");
            popup.Close();
        }
    }

    
    private void SetOffset(UIWidget.Pivot pv)
    {
        Vector2 pivotV = NGUIMath.GetPivotOffset(pv);
        float up = pivotV.y;

        Transform panel = GetComponentInChildren<PanelBorder>().transform;

        // A pivot y above 0.5 means the upper part of the screen. Top (y = 1) moves the panel to
        // topPosition, while Center (0.5) and bottom pivots use bottomPosition.
        if (up > 0.5f)
        {
            panel.localPosition = topPosition;
        }
        else
        {
            panel.localPosition = bottomPosition;
        }
    }
    

    public virtual bool HasTutorialKind(TutorialKind tutorialKind)
    {
        return true;
    }

    public virtual void SetTutorialKind(TutorialKind tutorialKind)
    {
        CloseAll();
        Debug.LogError("Not implemented");
    }
	
	public void Close()
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so Close
		// on a destroyed popup only logs.
		if (this == null)
		{
			Debug.LogWarning("Popup already terminated! Cannot slowHide");
			return;
		}
		
		// A popup that is neither shown nor mid-hide is destroyed at once, without animation and
		// without calling onClose.
		if (popupShown || popupInHidingProcess)
		{
			popupShown = false;

			popupInHidingProcess = true;

			if (GuiSettings.AlphaAnimationsPopups())
			{
				TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.3f, 0);
				ta.from = 1;
			}

			// The target is shifted by the close offsets but capped at the UI root width and
			// height.
			TweenPosition twPos = TweenPosition.Begin(gameObject, 0.3f, new Vector3(
				Mathf.Min(transform.localPosition.x + GuiSettings.ShowHidePositionCloseX(), GuiBase.GetUIRootWidth()),
				Mathf.Min(transform.localPosition.y + GuiSettings.ShowHidePositionCloseY(), GuiBase.GetUIRootHeight()),
				transform.localPosition.z));
			twPos.from = transform.localPosition;
			
			GuiSettings.SetEaseMethod(twPos, UITweener.Method.BubblingOut);
			// The final true makes the handler one-shot. UITweener.current is the finishing tween,
			// whose GameObject is this popup.
			EventDelegate.Set(twPos.onFinished, delegate ()
				{
					if (onClose != null)
					{
						onClose();
					}

					NGUITools.SetActiveSelf(UITweener.current.gameObject, false);
					popupInHidingProcess = false;
					NGUITools.Destroy(UITweener.current.gameObject);
				}, true);

            GuiSettings.PlayClosePopupSound();
        }
        else
        {
            NGUITools.Destroy(gameObject);
        }
    }
    
    bool tickEnabled;
    bool tickPassed;
    int tickCount;

    void Update()
    {
        if (tickEnabled && !tickPassed)
        {
            tickCount++;

            // Counts frames after StartAnimation; the real movement starts on the third Update,
            // when tickCount reaches 3.
            if (tickCount > 2)
            {
                tickPassed = true;
                RealStartAnimation();
            }
        }
    }
    
    internal void StartAnimation()
    {
        tickEnabled = true;
        tickPassed = false;

        float x = transform.localPosition.x;

        // Places the popup at its start position now, so it is in place before the delayed
        // movement begins.
        GuiSettings.SetStartPosition(transform, null, new Vector3(x, 0));
    }
    
    internal void RealStartAnimation()
    {
        float x = transform.localPosition.x;

        GuiSettings.StartPopupMovement(gameObject, new Vector3(x, 0, 0), null, null, 0);
    }
}
