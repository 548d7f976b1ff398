using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's interface root: where popups go, the UI root's size, resizing, the views that
/// follow a resource (lives, rubies, mail ...), and the shared entry points to the level start and
/// gift popups.
/// </summary>
public static class GuiBase
{
	public static ScreenManager screenManager;

	private static readonly List<IResourcesListener> resourceListeners = new List<IResourcesListener>();
	private static float rootWidth;
	private static float rootHeight;

	#region UI root and size

	/// <summary>
	/// A scene without an NGUI root gets an empty one, so popups and widgets have a parent.
	/// </summary>
	public static void CheckOrAddUIRoot()
	{
		if (UnityEngine.Object.FindObjectOfType<UIRoot>() == null)
		{
			new GameObject("UI Root").AddComponent<UIRoot>();
			UpdateResizeKoef();
		}
	}

	public static GameObject GetPopupParent()
	{
		CheckOrAddUIRoot();
		return UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject;
	}

	/// <summary>
	/// The scene's uGUI canvas (the object that scales it); the NGUI root where there is none.
	/// </summary>
	public static GameObject GetPopupParentUGUI()
	{
		UnityEngine.UI.CanvasScaler canvas = UnityEngine.Object.FindObjectOfType<UnityEngine.UI.CanvasScaler>();
		return canvas != null ? canvas.gameObject : GetPopupParent();
	}

	/// <summary>
	/// Caches the UI root's size in its own units: the root's height, and the width that the
	/// screen's aspect gives it (a 1280 high root on a 9:16 screen is 720 wide).
	/// </summary>
	public static void UpdateResizeKoef()
	{
		UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
		rootHeight = root != null ? root.activeHeight : Screen.height;
		rootWidth = Screen.height > 0 ? rootHeight * Screen.width / Screen.height : rootHeight;
	}

	public static float GetUIRootWidth()
	{
		if (rootHeight <= 0)
		{
			UpdateResizeKoef();
		}
		return rootWidth;
	}

	public static float GetUIRootHeight()
	{
		if (rootHeight <= 0)
		{
			UpdateResizeKoef();
		}
		return rootHeight;
	}

	public static void ResizeScreen()
	{
		if (screenManager != null)
		{
			screenManager.ResizeScreen();
		}
		else
		{
			UpdateResizeKoef();
			UIOptimizedAnchor.OnResize();
		}
	}

	/// <summary>
	/// True when the NGUI camera finds a widget under the pointer, so map dragging ignores it.
	/// </summary>
	public static bool IsOnGuiElement(Vector3 mousePosition)
	{
		return UICamera.Raycast(mousePosition);
	}

	#endregion

	#region Resource listeners

	public static void AddResourceListener(IResourcesListener listener)
	{
		if (!resourceListeners.Contains(listener))
		{
			resourceListeners.Add(listener);
		}
	}

	public static void RemoveResourceListener(IResourcesListener listener)
	{
		resourceListeners.Remove(listener);
	}

	/// <summary>
	/// Refreshes the listeners of one resource; the reason goes to the log.
	/// </summary>
	public static void UpdateResourceListeners(ResourceType resourceType, string reason = null)
	{
		Debug.Log("Update " + resourceType + " listeners: " + reason);
		foreach (IResourcesListener listener in resourceListeners.ToArray())
		{
			if (listener.GetResourceType() == resourceType)
			{
				listener.UpdateResources();
				listener.AnimateListener();
			}
		}
	}

	public static void UpdateAllResourceListeners()
	{
		foreach (IResourcesListener listener in resourceListeners.ToArray())
		{
			listener.UpdateResources();
		}
	}

	#endregion

	#region Shared popups

	/// <summary>
	/// A level is started through its difficulty popup; autostart, or a scene without that popup,
	/// starts it at once. A locked level whose requirements show opens its unlock popup; other
	/// locked and unknown levels do nothing.
	/// </summary>
	public static void TryShowDifficultySelectorPopup(CampaignLevelIndex levelIndex, bool autostart = false)
	{
		LevelConfigAbstract level = levelIndex != null ? ProgressLogic.GetLevelConfig(levelIndex) : null;
		if (level == null)
		{
			Debug.LogWarning("No level to start: " + levelIndex);
			return;
		}
		if (!ProgressLogic.IsLevelUnlocked(level))
		{
			LevelButtonAction action = ProgressLogic.GetLevelStateConfig(level.levelType, ProgressLogic.GetLevelUnlockState(level)).action;
			if (action == LevelButtonAction.ShowLevelUnlock || action == LevelButtonAction.ShowLevelRequirements)
			{
				LevelUnlockPopup.ShowPopup(level, null, null, action == LevelButtonAction.ShowLevelUnlock);
				return;
			}
			Debug.Log("Level is locked: " + levelIndex);
			return;
		}
		if (autostart || !DifficultySelectorPopup.PopupExists())
		{
			DifficultySelectorPopup.StartLevel(level);
		}
		else
		{
			DifficultySelectorPopup.ShowPopup(level, null);
		}
	}

	/// <summary>
	/// The popup for a gift from the mailbox: a received life or key, or a friend's request for
	/// one. Other kinds show nothing and go on to the next gift.
	/// </summary>
	public static void GiftResponsePopups(GiftResponse giftResponse, List<GiftResponse> currentGifts, Action recheckGiftsAndBonuses)
	{
		switch (giftResponse.type)
		{
			case GiftType.LIFE:
				ReceivedGiftPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, recheckGiftsAndBonuses);
				break;
			case GiftType.UNLOCK_ACCEPTED:
				ReceivedKeyPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, recheckGiftsAndBonuses);
				break;
			case GiftType.GIFT:
				RequestGiftPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, recheckGiftsAndBonuses);
				break;
			case GiftType.UNLOCK:
				RequestKeyPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, recheckGiftsAndBonuses);
				break;
			default:
				Debug.LogWarning("No popup for gift " + giftResponse.type);
				if (recheckGiftsAndBonuses != null)
				{
					recheckGiftsAndBonuses();
				}
				break;
		}
	}

	/// <summary>
	/// A big text over the screen ("Amazing!") that fades out after duration seconds. It comes
	/// from the scene's big text prefab, or is a plain label without one.
	/// </summary>
	public static void SpawnBigText(string text, GameObject parent = null, float duration = 1f)
	{
		GameObject textParent = parent != null ? parent : GetPopupParent();
		TextAnimation bigText;
		if (GuiBasePrefabs.instance != null && GuiBasePrefabs.instance.bigTextPrefab != null)
		{
			bigText = NGUITools.AddChild(textParent, GuiBasePrefabs.instance.bigTextPrefab.gameObject).GetComponent<TextAnimation>();
		}
		else
		{
			GameObject go = NGUITools.AddChild(textParent);
			go.name = "BigText";
			go.AddComponent<UILabel>();
			bigText = go.AddComponent<TextAnimation>();
		}
		bigText.Show(text, duration);
	}

	#endregion

	/// <summary>
	/// Saves a picture of the screen under the persistent data path, named by the time.
	/// </summary>
	public static void TakeScreenshot()
	{
		string fileName = "Screenshot-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png";
		Application.CaptureScreenshot(fileName, 1);
		Debug.Log("Screenshot saved: " + fileName);
	}
}
