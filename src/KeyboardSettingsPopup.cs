/// <summary>
/// Shows which keys play the game.
/// </summary>
public class KeyboardSettingsPopup : ConfirmPopup
{
	public static void ShowPopup()
	{
		Show(typeof(KeyboardSettingsPopup), null, null, null, null, null);
	}
}
