// Stands in for UnityEngine.AndroidJavaObject / AndroidJavaClass / AndroidJNIHelper: a plain device.
// The Java members that src/ needs an answer from are in the table below; any other call is
// logged and answers default(T).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Call<T>(string methodName, params object[] args) { return Device.Answer<T>(this, methodName, args); }
		public void Call(string methodName, params object[] args) { Device.Answer<object>(this, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Device.Answer<T>(this, methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Device.Answer<object>(this, methodName, args); }
		public T Get<T>(string fieldName) { return Device.Answer<T>(this, fieldName, new object[0]); }
		public T GetStatic<T>(string fieldName) { return Device.Answer<T>(this, fieldName, new object[0]); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}

	static class Device
	{
		const string Permissions = "com.dalderio.androidpermissions.PermissionManager.";

		// "java.class.member" -> answer. Storage permission is granted (denied by the setting); the apps
		// of the setting DEVICE_INSTALLED_PACKAGES (package names, comma-separated) are installed, no
		// other; the advertising id is the device's.
		static readonly Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>
		{
			{ "com.unity3d.player.UnityPlayer.currentActivity", a => new AndroidJavaObject("android.app.Activity") },
			{ "android.app.Activity.getPackageManager", a => new AndroidJavaObject("android.content.pm.PackageManager") },
			{ "android.content.pm.PackageManager.getLaunchIntentForPackage", a => Array.IndexOf((Environment.GetEnvironmentVariable("DEVICE_INSTALLED_PACKAGES") ?? "").Split(','), a[0]) >= 0 ? new AndroidJavaObject("android.content.Intent") : null },
			{ Permissions + "checkPermissions", a => PermissionAnswer == "PERMISSION_GRANTED" },
			{ Permissions + "checkPermissionsAsync", a => SendToUnity("PermissionManager", "permissionCheckCallbackInternal", PermissionAnswer) },
			{ Permissions + "requestPermission", a => SendToUnity("PermissionManager", "permissionRequestCallbackInternal", PermissionAnswer) },
			{ "com.dalderio.fcmclient.FCMManager.getAdvertisingId", a => advertisingId },
			// The Xiaomi account: login answers the loader object with the signed-in local player.
			{ "com.dalderio.xiaomi.XiaomiAdapter.login", a => SendToUnity("XiaomiLoader", "OnLogin", System.Text.Json.JsonSerializer.Serialize(new { nick = SignIn.LocalPlayer.Name, uid = SignIn.LocalPlayer.Id })) },
		};

		// The device's advertising id: the setting DEVICE_ADVERTISING_ID, else one made up per run.
		static readonly string advertisingId = Environment.GetEnvironmentVariable("DEVICE_ADVERTISING_ID") ?? Guid.NewGuid().ToString();

		// The user's answer to a permission: denied where the setting UNITY_PERMISSION_DENIED is 1.
		static string PermissionAnswer { get { return Environment.GetEnvironmentVariable("UNITY_PERMISSION_DENIED") == "1" ? "PERMISSION_DENIED" : "PERMISSION_GRANTED"; } }

		internal static T Answer<T>(AndroidJavaObject target, string member, object[] args)
		{
			Func<object[], object> answer;
			if (answers.TryGetValue(target.className + "." + member, out answer))
			{
				object result = answer(args);
				return result is T ? (T)result : default(T);
			}
			Debug.Log("AndroidJava: " + target.className + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ") has no device here");
			return default(T);
		}

		// What the Java side's UnitySendMessage does: call a method by name on the named object.
		static object SendToUnity(string objectName, string methodName, string message)
		{
			GameObject go = GameObject.Find(objectName);
			if (go != null) go.SendMessage(methodName, message);
			return null;
		}
	}
}
