// Stands in for the AppsFlyer SDK: tracked events are printed, nothing is sent.
using UnityEngine;

public class AppsFlyer
{
	public static void trackEvent(string eventName, string eventValue)
	{
		Debug.Log("AppsFlyer event: " + eventName + " " + eventValue);
	}
}
