using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class OwnExtensions
{
	/// <summary>
	/// Server times are Unix milliseconds (see Utils.UnixTimeMillis); the result is UTC.
	/// </summary>
	public static DateTime FromUnixTime(this long self)
	{
		return Utils.UnixStartTime.AddMilliseconds(self);
	}

	public static GameObject GetArrayElement(this GameObject[] self, int index, bool assert)
	{
		return Utils.GetArrayElement(self, index, assert);
	}

	/// <summary>
	/// Null for an empty or missing array; assert logs that case as an error.
	/// </summary>
	public static GameObject GetRandomArrayElement(this GameObject[] self, bool assert)
	{
		if (self == null || self.Length == 0)
		{
			if (assert)
			{
				Debug.LogError("GetRandomArrayElement: array is empty");
			}
			return null;
		}
		return self[UnityEngine.Random.Range(0, self.Length)];
	}

	public static bool ContainsKey(this List<KeyValuePair<int, int>> self, int key)
	{
		foreach (var pair in self)
		{
			if (pair.Key == key)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The bytes read as UTF-8 text.
	/// </summary>
	public static string GetString(this byte[] self)
	{
		return Encoding.UTF8.GetString(self);
	}
}
