// Stand-in for UnityEngine.PlayerPrefs: typed key/value preferences, written to
// PlayerPrefs.json in Application.persistentDataPath by Save() (and when the application quits).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		/// <summary>
		/// Unity keeps preferences in a per-platform store (the registry on Windows, a plist on
		/// macOS), not in a JSON file under persistentDataPath.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, object>();
				loadedFrom = path;
				if (File.Exists(path))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						{
							string kind = p.Value[0].GetString(), text = p.Value[1].GetString();
							values[p.Name] = kind == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
								: kind == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
						}
				}
				return values;
			}
		}

		internal static void Forget() { values = null; loadedFrom = null; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			var doc = new Dictionary<string, string[]>();
			foreach (var pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				doc[pair.Key] = new[] { kind, text };
			}
			string path = FilePath;
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(doc));
			File.Move(path + ".tmp", path, true);
		}
	}
}
