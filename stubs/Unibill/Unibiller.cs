// Stands in for Unibill's Unibiller: a store that offers the products it is handed and answers
// unpaid. A purchase fails (onPurchaseFailed) and grants nothing; nothing is ever owned, so a
// restore finds nothing. Events run at once.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Unibiller
{
	// TEST CODE ONLY: when true, a purchase completes (onPurchaseCompleteEvent) instead of failing.
	// No run, setting or environment variable turns it on.
	public static bool TestPurchasesSucceed;

	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	// TEST CODE ONLY: forgets the listeners and purchases of an earlier test's (destroyed) services.
	public static void TestReset()
	{
		onBillerReady = null; onTransactionsRestored = null; onPurchaseCancelled = null; onPurchaseFailed = null;
		onPurchaseCompleteEvent = null;
		purchaseCounts.Clear();
	}

	public static bool Initialised { get; private set; }
	public static PurchasableItem[] AllPurchasableItems { get; private set; }

	// products may be null: the store then offers nothing.
	public static void Initialise(List<Unibill.ProductDefinition> products)
	{
		AllPurchasableItems = (products ?? new List<Unibill.ProductDefinition>())
			.Select(p => new PurchasableItem(p.PlatformSpecificId)).ToArray();
		Initialised = true;
		if (onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return AllPurchasableItems == null ? null : AllPurchasableItems.FirstOrDefault(i => i.Id == id);
	}

	public static int GetPurchaseCount(string id)
	{
		int count;
		return purchaseCounts.TryGetValue(id, out count) ? count : 0;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return GetPurchaseCount(item.Id);
	}

	public static void initiatePurchase(string id, string developerPayload)
	{
		var item = GetPurchasableItemById(id) ?? new PurchasableItem(id);
		if (!TestPurchasesSucceed)
		{
			if (onPurchaseFailed != null)
				onPurchaseFailed(item);
			return;
		}
		purchaseCounts[id] = GetPurchaseCount(id) + 1;
		if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent(item, "test-receipt-" + Guid.NewGuid().ToString("N")));
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null)
			onTransactionsRestored(true);
	}
}
