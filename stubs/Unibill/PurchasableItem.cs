// Stands in for Unibill's PurchasableItem, PurchaseEvent and UnibillState. The stand-in store knows
// no prices: the price fields are empty / zero, so the game shows its own.
public class PurchasableItem
{
	internal PurchasableItem(string id)
	{
		Id = id;
		name = id;
		localizedPriceString = string.Empty;
		isoCurrencySymbol = string.Empty;
	}

	public string Id { get; private set; }
	public string name { get; private set; }
	public string localizedPriceString { get; private set; }
	public string isoCurrencySymbol { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }

	public override string ToString()
	{
		return Id;
	}
}

public class PurchaseEvent
{
	internal PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}

	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}

public enum UnibillState
{
	SUCCESS
}
