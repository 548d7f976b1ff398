using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game: Unix time, URLs, the non-ASCII escaping of the JSON formats,
/// fullscreen, keys, arrays and enums.
/// </summary>
public static class Utils
{
	public static readonly DateTime UnixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long UnixTimeMillis()
	{
		return (long)(DateTime.UtcNow - UnixStartTime).TotalMilliseconds;
	}

	/// <summary>
	/// Whole seconds since the Unix epoch.
	/// </summary>
	public static int GetUnixTime()
	{
		return (int)(DateTime.UtcNow - UnixStartTime).TotalSeconds;
	}

	public static bool IsWebPlayer()
	{
		return Application.platform == RuntimePlatform.WebGLPlayer;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// width and height size the share window where the page can open one; a native player opens
	/// the url in the system browser.
	/// </summary>
	public static void OpenUrl(string url, int width, int height, bool sameWindow)
	{
		OpenURL(url);
	}

	/// <summary>
	/// Value of name=value in the query of the page a web build runs in; null anywhere else or when
	/// absent.
	/// </summary>
	public static string GetWebArgument(string name)
	{
		if (!IsWebPlayer())
		{
			return null;
		}
		string url = Application.absoluteURL;
		int query = url.IndexOf('?');
		if (query < 0)
		{
			return null;
		}
		foreach (string pair in url.Substring(query + 1).Split('&'))
		{
			string[] parts = pair.Split(new[] { '=' }, 2);
			if (parts[0] == name)
			{
				return parts.Length > 1 ? WWW.UnEscapeURL(parts[1]) : string.Empty;
			}
		}
		return null;
	}

	/// <summary>
	/// Writes every character above 127 as a \uXXXX escape, so the text stays ASCII. Example: "Ä" gives
	/// "\u00c4".
	/// </summary>
	public static string EncodeNonAsciiCharacters(string value)
	{
		if (value == null)
		{
			return null;
		}
		var sb = new StringBuilder();
		foreach (char c in value)
		{
			if (c > 127)
			{
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Reverses EncodeNonAsciiCharacters.
	/// </summary>
	public static string DecodeEncodedNonAsciiCharacters(string value)
	{
		if (value == null)
		{
			return null;
		}
		return Regex.Replace(value, @"\\u(?<Value>[a-fA-F0-9]{4})",
			m => ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString());
	}

	public static byte[] UTF8GetBytes(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}

	public static string ToBase64String(byte[] bytes)
	{
		return Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Ends the line with "\n" on every platform, so texts built from it (such as hashes) match.
	/// </summary>
	public static void AppendLine(StringBuilder sb, string line)
	{
		sb.Append(line).Append('\n');
	}

	public static bool IsFullscreen()
	{
		return Screen.fullScreen;
	}

	public static void ToggleFullscreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
	}

	public static void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	/// <summary>
	/// Android's back key arrives as Escape.
	/// </summary>
	public static bool BackButtonWasPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	/// <summary>
	/// Null when the array is missing or the index is outside it; assert logs that case as an error.
	/// </summary>
	public static GameObject GetArrayElement(GameObject[] array, int index, bool assert)
	{
		if (array == null || index < 0 || index >= array.Length)
		{
			if (assert)
			{
				Debug.LogError("GetArrayElement: no element " + index + " in array of " + (array == null ? 0 : array.Length));
			}
			return null;
		}
		return array[index];
	}

	public static T GetRandomEnum<T>()
	{
		Array values = Enum.GetValues(typeof(T));
		return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
	}

	/// <summary>
	/// Where the line through a1 and a2 crosses the line through b1 and b2. Parallel lines give a1.
	/// </summary>
	public static Vector2 GetLineIntersectionPoint(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		float d = (a2.x - a1.x) * (b2.y - b1.y) - (a2.y - a1.y) * (b2.x - b1.x);
		if (Mathf.Approximately(d, 0f))
		{
			return a1;
		}
		float t = ((b1.x - a1.x) * (b2.y - b1.y) - (b1.y - a1.y) * (b2.x - b1.x)) / d;
		return new Vector2(a1.x + t * (a2.x - a1.x), a1.y + t * (a2.y - a1.y));
	}
}
