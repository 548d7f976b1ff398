/*
 * Runs a popup built on Unity UI (uGUI). It wires the close buttons to Close and treats every
 * CanvasGroup under the popup as a panel. Those panels are faded for alpha animations and
 * restacked through their sibling indices. AwakeFirst must run first because it caches the root
 * CanvasGroup that GetCurrentDepth and ApplyDepth(Transform) read. SetCollider then puts a
 * full-screen Image on the base's disableCollider and rebuilds the panel list that the tweens and
 * ApplyDepth(int) walk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class IngamePopupUGUI : IngamePopupGeneral
{
	public Button CloseCross;
	public Button CloseButton;
	
	CanvasGroup mainUIPanel;
	/// <summary>
	/// Ordered list of CanvasGroups treated as this popup's layers; the root group comes first and
	/// no group is listed twice.
	/// </summary>
	List<CanvasGroup> panels = new List<CanvasGroup>();
	
	Image disableColliderWidget;
	
	protected internal override GameObject GetPopupParent()
	{
		return GuiBase.GetPopupParentUGUI();
	}

	protected internal override void AwakeFirst()
	{
        // Cached before everything else, since GetCurrentDepth and ApplyDepth(Transform) use it
        // without a null check.
        mainUIPanel = GetComponent<CanvasGroup>();
		
		if(CloseCross!=null)
		{
			// Runtime listeners are cleared first so that calling AwakeFirst again does not
			// register Close twice.
			CloseCross.onClick.RemoveAllListeners();
			CloseCross.onClick.AddListener(Close);
		}
		
		if(CloseButton!=null)
		{
			CloseButton.onClick.RemoveAllListeners();
			CloseButton.onClick.AddListener(Close);
		}
		
		base.AwakeFirst();
	}
	
	protected internal override void SetCollider()
	{
		base.SetCollider();		
		if(disableCollider!=null)
		{
			disableColliderWidget = disableCollider.AddComponent<Image>();
			// Sized to the UI root so the Image spans the whole screen; DisableButtons applies the
			// same size again.
			disableColliderWidget.rectTransform.sizeDelta = new Vector2(GuiBase.GetUIRootWidth(),GuiBase.GetUIRootHeight());
		}
		UpdatePanelsAndTextures();
	}
	
	private void UpdatePanelsAndTextures()
	{
		// Rebuilt from scratch with inactive children included, so panels that are hidden now
		// still fade and restack later.
		panels = new List<CanvasGroup>();
		
		if(mainUIPanel!=null)
		{
			panels.Add(mainUIPanel);
		}
		
		foreach(CanvasGroup pan in transform.GetComponentsInChildren<CanvasGroup>(true))
		{
			if(!panels.Contains(pan))
				panels.Add(pan);
		}
	}
	
	protected internal override int GetCurrentDepth()
	{
		return mainUIPanel.transform.GetSiblingIndex();
	}
	
	protected internal override GameObject GetAutoFocusButton()
	{
		GameObject autoFocusButton = base.GetAutoFocusButton();
		
		// If no SetAutoFocusButton was given or autoFocusButton set is not active (like is the case in load popups), then try close initial close button as autofocus
		if(autoFocusButton==null || autoFocusButton!=null && (!autoFocusButton.activeSelf || !autoFocusButton.activeInHierarchy))
		{
			// Tried in order: CloseButton, then CloseCross, otherwise the popup gets no autofocus.
			if(CloseButton!=null)
			{
				autoFocusButton = CloseButton.gameObject;
			}
			else
			 if(CloseCross!=null)
			{
				autoFocusButton = CloseCross.gameObject;
			}
			else
			{
				autoFocusButton = null;
			}
		}
		return autoFocusButton;
	}

	protected internal override void TweenPanelAlphaAnimationEnd()
	{
		if (GuiSettings.AlphaAnimationsPopups())
		{
			// Fades the whole popup from 1 to 0 over 0.3 seconds and fades each tracked panel to 0
			// alongside it.
			TweenAlpha tween = TweenAlpha.Begin(GetGameObject(), 0.3f, 0);
			tween.from = 1.0f;
			foreach (CanvasGroup camUI in panels)
			{
				if(camUI!=null)
				{
					TweenAlpha.Begin(camUI.gameObject, 0.3f, 0);
				}
			}
		}
	}
	
	protected internal override void TweenPanelAlphaAnimationStart()
	{
		if (GuiSettings.AlphaAnimationsPopups())
		{
			foreach (CanvasGroup camUI in panels)
			{
				camUI.alpha = 0;
				TweenAlpha tween = TweenAlpha.Begin(camUI.gameObject, 0.3f, GetStartAlpha(camUI));
				tween.from = 0f;
			}
		}
	}
	
	private float GetStartAlpha(CanvasGroup uiPanel)
	{
		return 1.0f;
	}
	
	protected internal override void ApplyDepth(int depthIndex)
	{
		// all panels should move with the panel object
		foreach (CanvasGroup camUI in panels)
		{
			// Example: a panel at sibling index 2 with depthIndex 3 moves to index 5.
			camUI.transform.SetSiblingIndex(camUI.transform.GetSiblingIndex() + depthIndex);
		}
	}
	
	protected internal override void ApplyDepth(Transform subtree)
	{
		foreach(CanvasGroup pan in subtree.GetComponentsInChildren<CanvasGroup>())
		{
			if(!panels.Contains(pan))
			{
				// Only panels not yet tracked are shifted by the root panel's index, so running
				// this again on the same subtree does not move them twice; inactive panels are not
				// found here.
				pan.transform.SetSiblingIndex(pan.transform.GetSiblingIndex() + mainUIPanel.transform.GetSiblingIndex());
				panels.Add(pan);
			}
		}
	}
	
	protected internal override void DisableButtons()
	{
		base.DisableButtons();
		// also expand alpha collider
		if(disableColliderWidget!=null)
		{
			disableColliderWidget.rectTransform.sizeDelta = new Vector2(GuiBase.GetUIRootWidth(),GuiBase.GetUIRootHeight());
		}
		else
		{
			Debug.LogWarning("disable collider not found!");
		}
	}
	
	protected internal override bool CloseButtonsExists()
	{
		return CloseCross!=null || CloseButton!=null; // maybe cross is deactivated, but still need close button, or any other popup button
	}
	
	protected internal override bool HasPopupAutoFocusOtherButtons()
	{
		if(AutoFocusButton == null)
		{
			// Inactive buttons count too; apart from the two close buttons, any button makes this
			// true.
			foreach(Button but in GetComponentsInChildren<Button>(true))
			{
				if(CloseCross!=null && but.gameObject == CloseCross.gameObject)
					continue;
				if(CloseButton!=null && but.gameObject == CloseButton.gameObject)
					continue;
				
				Debug.Log("Button for autofocus found:"+name+":"+but.name);
				return true;
			}
			return false;
		}
		else
		{
			// button is set explicitly
			return base.HasPopupAutoFocusOtherButtons();
		}
	}
}
