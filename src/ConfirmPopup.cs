using System;
using UnityEngine;

/// <summary>
/// A message with an OK button and, for a question, a cancel button. OK runs
/// onOk (or, without one, just closes and runs the close action); cancel, the cross and the back
/// key close and run onCancel. Texts left null keep the prefab's own. The popups that show a
/// message and a button derive from it.
/// </summary>
public class ConfirmPopup : IngamePopup
{
	public UILabel text;
	public UIButton okButton;
	public UILabel okLabel;
	public UIButton cancelButton;
	public UILabel cancelLabel;

	public static void ShowPopup(string text, string okText = null, Action onOk = null, Action onCancel = null)
	{
		Show(typeof(ConfirmPopup), text, okText, onOk, null, onCancel);
	}

	internal static ConfirmPopup Show(Type type, string text, string okText, Action onOk, string cancelText, Action onCancel)
	{
		ConfirmPopup popup = Create(type, text, okText, onOk, cancelText, onCancel);
		if (popup != null)
		{
			popup.StartAnimation();
		}
		return popup;
	}

	/// <summary>
	/// The popup set up but not started, so a subclass can fill in more. Without the prefab a
	/// message cannot be answered: onCancel runs, as if it was declined, and the result is null.
	/// </summary>
	internal static ConfirmPopup Create(Type type, string text, string okText, Action onOk, string cancelText, Action onCancel)
	{
		if (!PopupManager.PopupExists(type))
		{
			Debug.LogWarning(type + " not found: " + text);
			if (onCancel != null)
			{
				onCancel();
			}
			return null;
		}
		ConfirmPopup popup = (ConfirmPopup)PrefabLibrary.GetPreloadedPopup(type);
		SetText(popup.text, text);
		SetText(popup.okLabel, okText);
		SetText(popup.cancelLabel, cancelText);
		popup.onClose = onCancel;
		if (popup.okButton != null)
		{
			EventDelegate.Set(popup.okButton.onClick, () => popup.Confirm(onOk));
		}
		if (popup.cancelButton != null)
		{
			// Only a question gets a cancel button; a message is closed with OK or the cross.
			NGUITools.SetActiveSelf(popup.cancelButton.gameObject, !string.IsNullOrEmpty(cancelText) || (onOk != null && onCancel != null));
			EventDelegate.Set(popup.cancelButton.onClick, popup.Close);
		}
		return popup;
	}

	internal static void SetText(UILabel label, string value)
	{
		if (label != null && !string.IsNullOrEmpty(value))
		{
			label.text = value;
		}
	}

	private void Confirm(Action onOk)
	{
		if (onOk == null)
		{
			Close();
			return;
		}
		Cancel();
		onOk();
	}
}
