/// <summary>
/// Gifts were to be sent while no friend was picked.
/// </summary>
public class PickAFriendPopup : ConfirmPopup
{
	public static void ShowPopup()
	{
		Show(typeof(PickAFriendPopup), null, null, null, null, null);
	}
}
