using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One button per allowed language; picking one changes the language and closes the popup.
/// </summary>
public class LanguagePickerPopup : IngamePopup
{
	public LanguageButton buttonPrefab;
	public UIGrid grid;

	private readonly List<LanguageButton> buttons = new List<LanguageButton>();

	public static void ShowPopup(Action onClose)
	{
		if (!PopupManager.PopupExists(typeof(LanguagePickerPopup)))
		{
			Debug.LogWarning("LanguagePickerPopup not found!");
			return;
		}
		LanguagePickerPopup popup = (LanguagePickerPopup)PrefabLibrary.GetPreloadedPopup(typeof(LanguagePickerPopup));
		popup.CreateButtons();
		popup.onClose = onClose;
		popup.StartAnimation();
	}

	/// <summary>
	/// The prefab button stays hidden as the template; earlier buttons are replaced. Each button
	/// marks the current language.
	/// </summary>
	private void CreateButtons()
	{
		NGUITools.SetActiveSelf(buttonPrefab.gameObject, false);
		foreach (LanguageButton old in buttons)
		{
			if (old != null)
			{
				NGUITools.Destroy(old.gameObject);
			}
		}
		buttons.Clear();
		GameObject parent = grid != null ? grid.gameObject : buttonPrefab.transform.parent.gameObject;
		foreach (Language language in LanguageUtils.GetAllLanguages())
		{
			if (!The.languageSetup.IsLanguageAllowed(language))
			{
				continue;
			}
			LanguageButton button = NGUITools.AddChild(parent, buttonPrefab.gameObject).GetComponent<LanguageButton>();
			NGUITools.SetActiveSelf(button.gameObject, true);
			button.SetButtonLanguage(language, Close);
			UIButton uiButton = button.GetComponent<UIButton>();
			if (uiButton != null)
			{
				EventDelegate.Set(uiButton.onClick, button.SetLanguage);
			}
			buttons.Add(button);
		}
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
