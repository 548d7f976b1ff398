using System;

/// <summary>
/// The unlock popup for a level whose requirements are met.
/// </summary>
public class LevelUnlockFitsPopup : LevelUnlockPopup
{
	public static void ShowPopup(LevelConfigAbstract levelAbstract, Action onClose)
	{
		Show(typeof(LevelUnlockFitsPopup), levelAbstract, null, onClose, true);
	}
}
