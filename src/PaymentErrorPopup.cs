/// <summary>
/// A purchase failed.
/// </summary>
public class PaymentErrorPopup : ConfirmPopup
{
	public static void ShowPopup()
	{
		Show(typeof(PaymentErrorPopup), null, null, null, null, null);
	}
}
