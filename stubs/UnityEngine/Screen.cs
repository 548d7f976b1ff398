// Stands in for UnityEngine.Screen and its enums. The size defaults to 1280x720; the environment
// variables UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT or SetResolution change it.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int w = FromEnv("UNITY_SCREEN_WIDTH", 1280);
		static int h = FromEnv("UNITY_SCREEN_HEIGHT", 720);
		static ScreenOrientation? chosen;

		static int FromEnv(string name, int fallback)
		{
			int v;
			return int.TryParse(System.Environment.GetEnvironmentVariable(name), out v) && v > 0 ? v : fallback;
		}

		public static int width => w;
		public static int height => h;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		// Without a chosen orientation the screen's shape decides.
		public static ScreenOrientation orientation
		{
			get { return chosen ?? (w > h ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait); }
			set { chosen = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			w = width;
			h = height;
			fullScreen = fullscreen;
		}
	}
}
