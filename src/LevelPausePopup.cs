/// <summary>
/// The pause window of a level.
/// </summary>
public class LevelPausePopup : IngamePopup
{
	/// <summary>
	/// Closes the open pause window, if any, when the level ends.
	/// </summary>
	public static void CloseInstance()
	{
		foreach (IngamePopupGeneral popup in popups.ToArray())
		{
			if (popup is LevelPausePopup && !popup.IsPopupNotShownOrInHidingProcess())
			{
				popup.Close();
			}
		}
	}
}
