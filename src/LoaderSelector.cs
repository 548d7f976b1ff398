/*
 * Chooses the loading screen: Awake registers the log handler and notifications, then deactivates
 * the PC and web loaders and activates only the Android one.
 */
using UnityEngine;

public class LoaderSelector : MonoBehaviour
{
	public LoaderLogic androidLoader;
	public LoaderLogic pcLoader;
	public LoaderLogic webLoader;
	
	private void OnGUI()
	{
		GUI.Button(new Rect(-3, -3, 4, 4), string.Empty);
	}
	
	private void Awake()
	{
		Logger.RegisterCustomLogHandler();
		Notifications.Initialize();

		NGUITools.SetActiveSelf(pcLoader.gameObject, false);
		NGUITools.SetActiveSelf(webLoader.gameObject, false);
		NGUITools.SetActiveSelf(androidLoader.gameObject, true);
		
		Debug.Log("Starting UNITY_ANDROID loader");
	}
}
