using UnityEngine;

/// <summary>
/// Asks before leaving a level: OK counts the level as lost and quits it. Without the popup the
/// level is left at once.
/// </summary>
public class QuitMissionPopup : ConfirmPopup
{
	public UILabel levelLabel;

	public static void ShowPopup(LevelConfigAbstract levelAbstract)
	{
		ConfirmPopup popup = Create(typeof(QuitMissionPopup), null, null, Quit, null, null);
		if (popup == null)
		{
			Quit();
			return;
		}
		if (levelAbstract != null)
		{
			SetText(((QuitMissionPopup)popup).levelLabel, string.Format(Localization.Get("LevelName"), levelAbstract.levelParameters.indexTotal));
		}
		popup.StartAnimation();
	}

	private static void Quit()
	{
		if (The.gameLogicAbstract != null)
		{
			The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.QuitGame);
		}
		else
		{
			The.scenesLogic.QuitGame();
		}
	}
}
