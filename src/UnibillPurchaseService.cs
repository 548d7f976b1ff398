/*
 * A store-backed payment service built on Unibill, with optional SKU substitution from Ixty. Init
 * starts authorization, hooks the Unibill events and initialises Unibill with either the suggested
 * products or null. Once the biller is ready, transactions are restored and used to set or clear
 * the premium account. Purchases go out under the suggested SKU and come back mapped to the
 * original PurchaseKind through the two dictionaries, which stay null if no suggestions arrived.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using Unibill;
using LitJson;
using System;


abstract public class UnibillPurchaseService : StandalonePaymentService
{
	// Mapping: original sku -> suggested sku
	private OrderedDictionary suggestedSku;
	// Mapping backwards.
	private Dictionary<string, string> originalSku;

	protected UnibillPurchaseService()
	{}

	override public void Auth(string userID)
	{
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	override public string GetItemPriceLocalized(PurchaseKind kind)
	{
		// Looks the product up by the PurchaseKind name and falls back to the template price when
		// the store gives no localized price string.
		var product = Unibiller.GetPurchasableItemById(kind.ToString());
		if (product != null && !string.IsNullOrEmpty(product.localizedPriceString))
			return product.localizedPriceString;
		return GetItemPrice(kind);
	}

	public override string GetCurrencySymbol()
	{
		if (Unibiller.AllPurchasableItems == null || Unibiller.AllPurchasableItems.Length == 0)
			return base.GetCurrencySymbol();
		// The first store item's symbol stands for all items.
		return Unibiller.AllPurchasableItems[0].isoCurrencySymbol;
	}

	public override float GetItemPriceReal(PurchaseKind type)
	{
		var item = Unibiller.GetPurchasableItemById(GetSuggestedSKU(type.ToString()));
		if (item != null && !string.IsNullOrEmpty(item.localizedPriceString))
		{
			return (float)item.priceInLocalCurrency;
		}

		return Payments.GetItemPriceFloat(type);
	}

	override public void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	override public void ParseParams(string userid = "")
	{
	}

	override public string GetPartnerName()
	{
		return "DUA";
	}

	override public void OverwriteUserId(string userid)
	{}

	public override float GetAuthTimeout()
	{
		// Waits only one second when there is no network, and 16 seconds otherwise.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return 1f;
		return 16f;
	}

	public override void Init(string userid)
	{
		base.Init(userid);
		Auth(userid);
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;

		Debug.Log("Initializing unibill");

		// Ixty is skipped when no key is set or when running in the Windows editor.
		if (!string.IsNullOrEmpty(The.config.ixtyKey) && Application.platform != RuntimePlatform.WindowsEditor)
		{
			Ixty.GetSuggestedSKUs (
				suggested => {
					Debug.Log("Received suggested sku");
					suggestedSku = suggested;
					originalSku = new Dictionary<string, string>();
					List<Unibill.ProductDefinition> products = new List<Unibill.ProductDefinition> ();
					foreach (DictionaryEntry entry in suggested) {
						// Mapping backwards.
						originalSku.Add((string)entry.Value, (string)entry.Key);
						// Only the suggested SKUs are registered, each as a consumable.
						var product = new Unibill.ProductDefinition((string)entry.Value, Unibill.PurchaseType.Consumable);
						products.Add (product);
					}
					Debug.Log("Unibiller.Initialise(products);");
					Unibiller.Initialise (products);
				},
				error => {
					Debug.Log("Failed to fetch suggested sku from Ixty, error: " + error);
					suggestedSku = null;
					Unibiller.Initialise(null);
				},
				null
				);
		}
		else
		{
			Unibiller.Initialise(null);
		}
	}

	private void onBillerReady(UnibillState state)
	{
		// Unity's overloaded null check keeps the coroutine from starting on a destroyed service.
		if (this != null)
		{
			StartCoroutine(RestoreTransactionsCoroutine());
			Debug.Log("onBillerReady:" + state);
		}
	}

	private void onTransactionsRestored(bool success)
	{
		if (!success)
		{
			Debug.LogError("Unibill: Transaction not success");
			return;
		}

		string premiumProduct = PurchaseKind.premium_account.ToString();
		int purchaseCount = Unibiller.GetPurchaseCount(premiumProduct);
		// A premium purchase count above zero turns ads off and grants the premium account; zero
		// turns ads back on and removes the premium enchant if present, so the restore result
		// overrides the local state.
		if (purchaseCount > 0)
		{
			Prefs.SetInt(PrefsKind.noads, 1);
			Prefs.Save ();

			Wealth.Set(WealthType.PREMIUM_ACCOUNT, 1);
			Wealth.SaveCurrentState();
		}
		else
		{
			Prefs.SetInt(PrefsKind.noads, 0);
			Prefs.Save ();

			if (Wealth.HasEnchant(WealthType.PREMIUM_ACCOUNT))
			{
				Wealth.RemoveEnchant(WealthType.PREMIUM_ACCOUNT);
				Wealth.SaveCurrentState();
			}
		}
	}

	private void onPurchased (PurchaseEvent itemEvent)
	{
		PurchasableItem item = itemEvent.PurchasedItem;
		Debug.Log("Purchase OK: " + item);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", item.name,
		    Unibiller.GetPurchaseCount(item)));

		if (!string.IsNullOrEmpty(The.config.ixtyKey))
		{
			Ixty.LogPurchase(item.Id, itemEvent.Receipt, Utils.UnixTimeMillis());
		}

		// The store id is mapped back to its original SKU before parsing, so a purchase of a
		// suggested SKU resolves to the PurchaseKind it replaced; Enum.Parse throws if the name is
		// not a PurchaseKind.
		PurchaseKind kind = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), GetOriginalSKU(item.Id));
		// Two-decimal price string, e.g. 4.99.
		string realPrice = item.priceInLocalCurrency.ToString("0.00");
		Payments.PurchaseMade(kind, 0, Payments.GetItemValue(kind), itemEvent.Receipt, item.isoCurrencySymbol, realPrice);
		ZenmerexHelper.OnPurchaseMade(item.Id, Payments.GetItemPriceFloat(kind).ToString(), item.isoCurrencySymbol);

		if (!string.IsNullOrEmpty(The.config.adjustToken))
		{
			AdjustEvent adjustEvent = new AdjustEvent("payment");
			adjustEvent.setRevenue((double)item.priceInLocalCurrency, item.isoCurrencySymbol);
			adjustEvent.setTransactionId(itemEvent.Receipt);
			Adjust.trackEvent(adjustEvent);
		}
	}

	private void onCancelled(PurchasableItem item)
	{
		Debug.Log("Purchase cancelled: " + item.Id);
	}

	private void onFailed(PurchasableItem item)
	{
		Debug.Log("Purchase failed: " + item.Id);
	}

	public override void Purchase(PurchaseKind type)
	{
		if(GlobalSetup.cheats)
		{
			// With cheats on, the purchase is credited at once with an empty receipt, currency and
			// price, and the store is never called.
			Payments.PurchaseMade(type, 0, Payments.GetItemValue(type), string.Empty, string.Empty, string.Empty);
			return;
		}

		Debug.Log("Trying to purchase item: " + type);

		string skuToPurchase = type.ToString();
		skuToPurchase = GetSuggestedSKU(skuToPurchase);
		Unibiller.initiatePurchase(skuToPurchase, string.Empty);
	}

	string GetSuggestedSKU(string itemId)
	{
		// Leaves the id unchanged when no suggestions were loaded or the id has no suggestion.
		if (suggestedSku != null && suggestedSku.Contains(itemId))
		{
			Debug.Log("Changed sku from " + itemId + " to " + suggestedSku[itemId]);
			itemId = (string)suggestedSku[itemId];
		}
		return itemId;
	}

	string GetOriginalSKU(string purchasedSku)
	{
		string result;
		// Reverse of GetSuggestedSKU; ids without a mapping are returned as they are.
		if (originalSku != null && originalSku.TryGetValue(purchasedSku, out result))
		{
			return result;
		}
		return purchasedSku;
	}

	public override void OnFirstRun()
	{}

	/********* Restore purchase implementation ***********/
	IEnumerator RestoreTransactionsCoroutine()
	{
		// Polls every 0.1 seconds until Unibill is initialised, then waits two more seconds before
		// restoring.
		while (!Unibiller.Initialised)
			yield return new WaitForSeconds(0.1f);

		yield return new WaitForSeconds(2);
		Unibiller.restoreTransactions();
	}

    override public void SyncFriends(string syncData)
    {

    }

	public override void OnAuthorized()
	{
		base.OnAuthorized();
		global::Auth.SetReady();

		// Auth is marked ready after base.OnAuthorized runs, and server income is then accepted in
		// a coroutine.
		StartCoroutine(AcceptServerIncome());
	}

	public override Language GetDefaultLanguage()
	{
		return Language.English;
	}

	public override string GetItemPrice(PurchaseKind type)
	{
		return string.Format(Localization.Get("msa_item_name_template"), Payments.GetItemPriceFloat(type));
	}

	protected void SetAuthorizationInfo(string data)
	{
		Prefs.SetString(PrefsKind.auth_info, data);
		Prefs.Save();
	}

	protected string GetAuthorizationInfo()
	{
		return Prefs.GetString(PrefsKind.auth_info, string.Empty);
	}

	protected bool HasBeenLoggedIn()
	{
		// Counts as logged in when the saved authorization info is a non-empty string.
		return !string.IsNullOrEmpty(GetAuthorizationInfo());
	}
}
