// Stands in for Firebase Analytics (Firebase.Analytics): events, user id and user properties are
// printed, nothing is sent.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		readonly string name;
		readonly object value;

		public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

		public override string ToString()
		{
			return name + "=" + System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	public static class FirebaseAnalytics
	{
		public const string EventEcommercePurchase = "ecommerce_purchase";
		public const string ParameterCurrency = "currency";
		public const string ParameterValue = "value";
		public const string UserPropertySignUpMethod = "sign_up_method";

		/// <summary>
		/// This is only printed and does not switch collection, unlike Firebase, where this call
		/// turns the gathering of events on or off.
		/// </summary>
		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			Debug.Log("Firebase analytics collection enabled: " + enabled);
		}

		public static void SetUserId(string userId)
		{
			Debug.Log("Firebase user id: " + userId);
		}

		public static void SetUserProperty(string name, string property)
		{
			Debug.Log("Firebase user property: " + name + "=" + property);
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Debug.Log("Firebase event: " + name + " {" + string.Join(", ", parameters.Select(p => p.ToString())) + "}");
		}
	}
}
