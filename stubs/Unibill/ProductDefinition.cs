// Stands in for Unibill's ProductDefinition and PurchaseType: a product id the store is to offer.
namespace Unibill
{
	public enum PurchaseType
	{
		Consumable
	}

	public class ProductDefinition
	{
		public ProductDefinition(string platformSpecificId, PurchaseType type)
		{
			PlatformSpecificId = platformSpecificId;
		}

		public string PlatformSpecificId { get; private set; }
	}
}
