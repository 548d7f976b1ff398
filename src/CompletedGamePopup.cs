/// <summary>
/// Every level of the game is completed.
/// </summary>
public class CompletedGamePopup : ConfirmPopup
{
	public static void ShowPopup()
	{
		Show(typeof(CompletedGamePopup), null, null, null, null, null);
	}
}
