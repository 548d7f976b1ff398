using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goal part of the mission popup. Its children hold one goal panel per win condition, each
/// named after it (DestroyAllJellyPanel for DestroyAllJelly); the panels of the level's
/// conditions are shown, the others hidden.
/// </summary>
public class WinConditionPanel : MonoBehaviour
{
	public UIButton closeButton;

	Action closeAction;

	/// <summary>
	/// Shows noWinConditionPanel in place of a missing goal panel.
	/// </summary>
	public static bool WinConditionPanelExists(WinConditionPanel winConditionPanel, GameObject noWinConditionPanel)
	{
		var exists = winConditionPanel != null;
		if (noWinConditionPanel != null)
		{
			NGUITools.SetActive(noWinConditionPanel, !exists);
		}
		return exists;
	}

	public void SetCurrentLevel(LevelConfigAbstract currentLevel)
	{
		var conditions = new HashSet<string>();
		foreach (var condition in currentLevel.AllWinConditions)
		{
			conditions.Add(condition + "Panel");
		}
		var level = currentLevel as LevelConfig;
		foreach (var panel in GetComponentsInChildren<MonoBehaviour>(true))
		{
			var targetItem = panel as TargetItem;
			var itemsPanel = panel as TargetItemsPanel;
			if (targetItem == null && itemsPanel == null)
			{
				continue;
			}
			var shown = conditions.Contains(panel.GetType().Name);
			NGUITools.SetActive(panel.gameObject, shown);
			if (shown && targetItem != null)
			{
				targetItem.SetCurrentLevel(level);
			}
			if (shown && itemsPanel != null)
			{
				itemsPanel.SetCurrentLevel(level);
			}
		}
	}

	public void SetCloseAction(Action action)
	{
		closeAction = action;
		if (closeButton != null)
		{
			EventDelegate.Set(closeButton.onClick, Close);
		}
	}

	void Close()
	{
		if (closeAction != null)
		{
			closeAction();
		}
	}

	public void StartAnimation()
	{
		foreach (var tween in GetComponentsInChildren<UITweener>())
		{
			tween.tweenFactor = 0;
			tween.PlayForward();
		}
	}
}
