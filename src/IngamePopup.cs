/*
 * Gives an NGUI popup its close buttons, an input-blocking full-screen widget and the fade and
 * depth handling of the panels it owns. AwakeFirst wires both close buttons to Close and caches
 * the root UIPanel. SetCollider, which the base calls from PrepareDepth before the fade-in and
 * ApplyDepth, builds the panel list that those steps and the fade-out then walk. Adding a subtree
 * through ApplyDepth(Transform) extends that list, so later depth and fade steps cover the new
 * panels.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngamePopup : IngamePopupGeneral
{
    public UIButton CloseCross;
    public UIButton CloseButton;
	private UIWidget disableColliderWidget;
	private UIPanel mainUIPanel;
	/// <summary>
	/// Holds the root panel first, then every other panel under the popup. SetCollider rebuilds it
	/// on each show, and ApplyDepth(Transform) appends to it.
	/// </summary>
	private List<UIPanel> panels = new List<UIPanel>();
	protected internal override GameObject GetPopupParent()
	{
		return GuiBase.GetPopupParent();
	}

	/// <summary>
	/// EventDelegate.Set replaces the onClick list rather than adding to it. So the repeated
	/// AwakeFirst calls made on each show leave one Close handler per button.
	/// </summary>
	protected internal override void AwakeFirst()
	{
		mainUIPanel = GetComponent<UIPanel>();
        if (CloseCross != null){
            EventDelegate.Set(CloseCross.onClick, Close);
        }
        if (CloseButton != null)
        {
            EventDelegate.Set(CloseButton.onClick, Close);
        }
		base.AwakeFirst();
	}

	protected internal override void SetCollider()
	{
		base.SetCollider();
		
		// The widget is made only once and sized to the UI root so its collider covers the screen.
		// The high depth puts it above the popup's own widgets. autoResizeBoxCollider keeps the
		// collider matched when DisableButtons later resizes the widget.
		if(disableColliderWidget == null)
		{
			disableColliderWidget = disableCollider.AddComponent<UIWidget>();
			disableColliderWidget.autoResizeBoxCollider = true;
			disableColliderWidget.depth = 50000;
	
			disableColliderWidget.width = (int)GuiBase.GetUIRootWidth();
			disableColliderWidget.height = (int)GuiBase.GetUIRootHeight();
			
			NGUITools.UpdateWidgetCollider(disableCollider);
		}

		UpdatePanelsAndTextures();
	}
	private void UpdatePanelsAndTextures()
	{
		panels = new List<UIPanel>();

		if(mainUIPanel != null)
		{
			panels.Add(mainUIPanel);
		}
		// GetComponentsInChildren also returns the popup's own UIPanel and, with true, inactive
		// ones. The Contains check keeps the root panel from being listed twice.
		foreach(UIPanel panel in transform.GetComponentsInChildren<UIPanel>(true))
		{
			if(!panels.Contains(panel))
			{
				panels.Add(panel);
			}
		}
	}
	
	/// <summary>
	/// Requires a UIPanel on the popup object, because mainUIPanel is read without a null check.
	/// </summary>
	protected internal override int GetCurrentDepth()
	{
		UIPanel lastPanel = mainUIPanel;
		return lastPanel.depth;
	}
    protected internal override void TweenPanelAlphaAnimationEnd()
    {
        if(GuiSettings.AlphaAnimationsPopups())
        {
            // The popup root fades from 1 to 0 over 0.3 s, and each listed panel fades from its
            // current alpha to 0.
            TweenAlpha tweener = TweenAlpha.Begin(GetGameObject(), 0.3f, 0);
            tweener.from = 1;
            foreach (UIPanel panel in panels)
            {
                if (panel != null)
                {
                    TweenAlpha.Begin(panel.gameObject, 0.3f, 0);
                }
            }
        }
    }
    protected internal override void TweenPanelAlphaAnimationStart()
    {
        if (GuiSettings.AlphaAnimationsPopups())
        {
            foreach (UIPanel panel in panels)
            {
                // Each panel is zeroed first, and from is set to 0, so the fade-in starts from
                // invisible even if a previous fade-out was cut short.
                panel.alpha = 0;
                TweenAlpha tweenAlpha = TweenAlpha.Begin(panel.gameObject, 0.3f, GetStartAlpha(panel));
                tweenAlpha.from = 0;
            }
        }
    }
    
    /// <summary>
    /// Returns 1 for any panel.
    /// </summary>
    private float GetStartAlpha(UIPanel uiPanel)
    {
        return 1;
    }

    protected internal override GameObject GetAutoFocusButton()
	{
		GameObject newAutoFocusButton = base.GetAutoFocusButton();

		// The close buttons stand in when the base button is missing or inactive. CloseButton is
		// preferred over CloseCross, and with neither the result is null.
		if(newAutoFocusButton == null
            || (newAutoFocusButton != null && (!newAutoFocusButton.activeSelf || !newAutoFocusButton.activeInHierarchy)))
		{
		    if (CloseButton != null)
		    {
		        newAutoFocusButton = CloseButton.gameObject;
		    }
		    else if(CloseCross != null)
			{
                newAutoFocusButton = CloseCross.gameObject;
			}
			else
			{
				newAutoFocusButton = null;
			}
		}
		return newAutoFocusButton;
	}
	
	protected internal override void RealStartAnimation(bool useAnimation = true)
	{
		// The argument is not passed on, so the base always runs the moving animation.
		base.RealStartAnimation(true);
		mainUIPanel.Refresh();	// Fix for depth issue (after updating UIPanels bydefault all panels have depth 0)
	}

	protected internal override void ApplyDepth(int depthIndex)
	{
		foreach(UIPanel panel in panels)
		{
			// Shifts each listed panel by the offset. For example, with an offset of 790 from
			// PrepareDepth, panels at 0 and 1 become 790 and 791.
			panel.depth += depthIndex;
		}
	}
	
	protected internal override void ApplyDepth(Transform subtree)
	{
		foreach(UIPanel panel in subtree.GetComponentsInChildren<UIPanel>())
		{
			if(!panels.Contains(panel))
			{
				// Panels the popup does not yet track are placed relative to the root panel's
				// depth. They are then added so fades and later offsets include them.
				panel.depth += mainUIPanel.depth;
				panels.Add(panel);
			}
		}
	}
	
	protected internal override void DisableButtons()
	{
		base.DisableButtons();
		
		if(disableColliderWidget != null)
		{
			// The size is refreshed on each disable, so the blocker follows UI root size changes
			// made since it was created.
			disableColliderWidget.width = (int)GuiBase.GetUIRootWidth();
			disableColliderWidget.height = (int)GuiBase.GetUIRootHeight();
		}
		else
		{
			Debug.LogWarning("disable collider not found!");
		}	
	}

	protected internal override bool CloseButtonsExists()
    {
        return CloseCross != null || CloseButton != null;
    }
	protected internal override bool HasPopupAutoFocusOtherButtons()
	{
		// With no AutoFocusButton assigned, this reports true if any UIButton under the popup,
		// inactive ones included, is neither close button. GetIntegrityCheckError uses the result.
		if(AutoFocusButton == null)
		{
			foreach(UIButton button in GetComponentsInChildren<UIButton>(true))
			{
                if (CloseCross != null && button.gameObject == CloseCross.gameObject)
                {
                    continue;
                }
                else if (CloseButton != null && button.gameObject == CloseButton.gameObject) 
                {
                    continue;
                }
				else
				{
				    Debug.Log("Button for autofocus found:" + name + ":" + button.name);
				    return true;
				}
			}
			return false;

		}
		return base.HasPopupAutoFocusOtherButtons();
	}
}
