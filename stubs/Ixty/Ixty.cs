// Stands in for the Ixty SDK (suggested store SKUs, purchase logging). There is no Ixty service:
// the SKU request fails, so the game keeps its own SKUs; logged purchases are printed.
using System;
using System.Collections.Specialized;
using UnityEngine;

public static class Ixty
{
	public static void GetSuggestedSKUs(Action<OrderedDictionary> onSuccess, Action<string> onError, string[] skus)
	{
		if (onError != null)
			onError("no Ixty service in this build");
	}

	public static void LogPurchase(string sku, string receipt, long timeMillis)
	{
		Debug.Log("Ixty purchase: " + sku + " receipt:" + receipt + " time:" + timeMillis);
	}
}
