// Stand-in for UnityEngine.Application and the enums it answers with: an Android player. The data
// folder comes from UNITY_PERSISTENT_DATA_PATH, the language from UNITY_SYSTEM_LANGUAGE and the
// network state from UNITY_INTERNET_REACHABILITY (environment variables).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
		Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		// A log written inside a log handler is printed but not handed to the handlers again.
		[ThreadStatic] static bool inLogHandler;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers == null || inLogHandler) return;
			inLogHandler = true;
			try { handlers(condition, stackTrace ?? Environment.StackTrace, type); }
			catch (Exception e) { Console.WriteLine("[exception in log handler] " + e); }
			finally { inLogHandler = false; }
		}

		internal static void ForgetLogHandlers() { logMessageReceived = null; }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static string absoluteURL { get { return ""; } }
		/// <summary>
		/// The folder holding the running program, without a trailing separator; on Android Unity
		/// gives the path of the installed package instead.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-player");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
				// An unset or unparsable value gives English here, not the device's language as in
				// Unity.
				return !string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out SystemLanguage l) ? l : SystemLanguage.English;
			}
		}

		public static NetworkReachability internetReachability
		{
			get
			{
				string s = Environment.GetEnvironmentVariable("UNITY_INTERNET_REACHABILITY");
				return !string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out NetworkReachability r) ? r : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		/// <summary>
		/// Unlike Unity, the process is not ended: the first call only sets QuitRequested, sends
		/// OnApplicationQuit to the behaviours of the loaded scenes and saves PlayerPrefs, and
		/// later calls only log.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit()");
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			foreach (MonoBehaviour b in EngineHost.Behaviours()) Lifecycle.Message(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return EngineHost.scenes.ContainsKey(levelIndex); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return !string.IsNullOrEmpty(levelName) && SceneManager.Find(levelName) >= 0; }

		// No picture is rendered here: the screenshot is an empty PNG-named placeholder file.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, new byte[0]);
			Debug.Log("Application.CaptureScreenshot: " + path);
		}
	}
}
