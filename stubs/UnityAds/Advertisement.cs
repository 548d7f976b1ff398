// Stands in for the Unity Ads service (UnityEngine.Advertisements): no video is ever ready. IsReady
// answers false for every placement (null: the default one), and Show reports Failed at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isShowing { get { return false; } }

		public static bool IsReady(string placementId = null)
		{
			return false;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Unity Ads: no video to show for placement " + (placementId ?? "(default)"));
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Failed);
		}
	}
}
