// Stands in for the Adjust SDK's Adjust and AdjustEvent (com.adjust.sdk): tracked events are
// printed, nothing is sent.
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		readonly string eventToken;
		double? revenue;
		string currency;
		string transactionId;

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public void setTransactionId(string transactionId)
		{
			this.transactionId = transactionId;
		}

		public override string ToString()
		{
			return eventToken + (revenue.HasValue ? " revenue:" + revenue + " " + currency : "") + (transactionId != null ? " transaction:" + transactionId : "");
		}
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			Debug.Log("Adjust event: " + adjustEvent);
		}
	}
}
