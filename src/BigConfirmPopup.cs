using System;

/// <summary>
/// The confirm popup with room for long texts (reports, debug output).
/// </summary>
public class BigConfirmPopup : ConfirmPopup
{
	public static void ShowPopup(string text, string okText = null, Action onOk = null)
	{
		Show(typeof(BigConfirmPopup), text, okText, onOk, null, null);
	}
}
