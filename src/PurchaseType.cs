/// <summary>
/// How a priced item is paid for.
/// </summary>
public enum PurchaseType
{
	PAY
}
