// Stands in for the Google Universal Analytics plugin: Analytics.gua is the tracker; its hits are
// printed, nothing is sent.
using UnityEngine;

public class GoogleUniversalAnalytics
{
	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		Debug.Log("GA event hit: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + eventValue);
	}

	public void sendItemHit(string transactionID, string itemName, double price, int quantity, string itemCode, string itemCategory, string currencyCode)
	{
		Debug.Log("GA item hit: " + transactionID + " " + itemName + " " + price + " x" + quantity + " " + itemCode + " " + itemCategory + " " + currencyCode);
	}
}

public class Analytics
{
	public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}
