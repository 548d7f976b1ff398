using System;
using UnityEngine;

/// <summary>
/// Bridge to a native Android permission helper. Async results come back as Unity messages to the
/// two ...Internal methods below.
/// </summary>
public class PermissionManager : MonoBehaviour
{
	// Instance of the PermissionManager for use.
	private static PermissionManager instance = null;
	
	// Callback function that will be invoked when the callback from the android function is received.
	public Action<bool> PermissionCheckCallback = null;
	public Action<bool> PermissionRequestCallback = null;
	
	// Instance of the AndroidJavaClass that will be called to access the native code.
	private AndroidJavaClass permissionManagerClass = null;
	
	// The string identifying the write permission, to be passed to the native code.
	public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
	
	// Identifier for a granted permission.
	private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
	
	/// <summary>
	/// Get a singleton instance of the PermissionManager
	/// </summary>
	/// <value>The singleton instance</value>
	public static PermissionManager Instance
	{
		get
		{
			// If the instance is not already set, create a new GameObject with a PermissionManager attached to it.
			if (instance == null)
			{
				GameObject instanceGameObject = new GameObject("PermissionManager");
				// DontDestroyOnLoad keeps this object, and any stored callbacks, across scene
				// loads.
				DontDestroyOnLoad(instanceGameObject);
				instance = instanceGameObject.AddComponent<PermissionManager>();
				instance.Initialize();
			}
			// Return the existing instance of PermissionManager
			return instance;
		}
	}
	
	/// <summary>
	/// Initialize the PermissionManager
	/// </summary>
	private void Initialize()
	{
		// Get a reference to the PermissionManagerLib.
		permissionManagerClass = new AndroidJavaClass("com.dalderio.androidpermissions.PermissionManager");
	}

	/// <summary>
	/// Make a synchronous call to the native code to check whether the permission was granted. Return the result to the calling function.
	/// </summary>
	/// <param name="permission">The string identifying the permission you want to check.</param>
	/// <returns>A boolean which is true if the permission has already been granted, false if it has not</returns>
	public bool CheckPermission(String permission)
	{
		return permissionManagerClass.CallStatic<bool>("checkPermissions", permission);
	}
	
	/// <summary>
	/// Store a callback, and call for a check on the permission. The native side will notify Unity when it is done checking.
	/// </summary>
	/// <param name="permission">The string identifying the permission you want to check.</param>
	/// <param name="permissionCheckCallback">Callback Action that will be invoked with a boolean that is true if the permission has already been granted, false if it has not.</param>
	public void CheckPermissionAsync(String permission, Action<bool> permissionCheckCallback)
	{
		// Only one check callback is held. A second call before the result arrives replaces the
		// first, and the earlier caller is never invoked.
		this.PermissionCheckCallback = permissionCheckCallback;
		permissionManagerClass.CallStatic("checkPermissionsAsync", permission);
	}
	
	/// <summary>
	/// Store a callback, and call for a request to the user for a permission. The native side will notify Unity when it is done asking, and the user has responded.
	/// </summary>
	/// <param name="permission">The string identifying the permission you want to check.</param>
	/// <param name="permissionRequestCallback">Callback Action that will be invoked with a boolean that is true if the permission has already been granted, or the user grants the permission, false if it not granted.</param>
	public void RequestPermission(String permission, Action<bool> permissionRequestCallback)
	{
		// Only one request callback is held; a second call replaces the pending one.
		this.PermissionRequestCallback = permissionRequestCallback;
		permissionManagerClass.CallStatic("requestPermission", permission);
	}

	/// <summary>
	/// Called from the Java side when a check on a permission has been completed.
	/// </summary>
	/// <param name="message">Message.</param>
	void permissionCheckCallbackInternal(string message)
	{
		// Any message other than exactly PERMISSION_GRANTED counts as denied, including null.
		bool isPermitted = message == PERMISSION_GRANTED;
		if (PermissionCheckCallback != null)
		{
			PermissionCheckCallback(isPermitted);
		}
		// Cleared after invoking, so a repeated native message does not call the same callback
		// again.
		PermissionCheckCallback = null;
	}

	/// <summary>
	/// Called from the Java side when a request to the user for permission has been completed.
	/// </summary>
	/// <param name="message">Message.</param>
	void permissionRequestCallbackInternal(string message)
	{
		bool isPermitted = message == PERMISSION_GRANTED;
		if (PermissionRequestCallback != null)
		{
			PermissionRequestCallback(isPermitted);
		}
		PermissionRequestCallback = null;
	}
	
}
