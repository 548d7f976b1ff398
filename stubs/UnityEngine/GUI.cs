// Stands in for UnityEngine.GUI / GUILayout / GUISkin (immediate-mode GUI). Nothing is drawn here
// and nothing is ever clicked, so every button answers false.
namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin { get; set; }

		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return false; }
		public static void Label(string text) { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}
}
