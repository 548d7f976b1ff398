// Stands in for NGUI's Localization, with the project's hooks: the table comes from Resources
// ("Localization", CSV: a header KEY,<language>,<language>... and one row per key, fields may be
// quoted, "\n" in a text is a line break). detectLanguage picks the first language, updateLanguage
// hears every language change and answers the language in effect; a change then sends OnLocalize
// to every object and runs onLocalize. The chosen language is kept in PlayerPrefs ("Language").
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public static Func<string, string> updateLanguage;
	public static Action onLocalize;

	static Func<string[], string> mDetect;
	static bool mLoaded;
	static string[] mLanguages;
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string mLanguage;
	static int mIndex;
	static bool mChosen;

	// A language that was only defaulted is detected again through a new hook.
	public static Func<string[], string> detectLanguage
	{
		get { return mDetect; }
		set
		{
			mDetect = value;
			if (!mChosen) mLanguage = null;
		}
	}

	public static string[] knownLanguages
	{
		get { Load(); return mLanguages; }
	}

	public static string language
	{
		get
		{
			if (mLanguage == null)
			{
				string detected = mDetect != null ? mDetect(knownLanguages) : null;
				Select(string.IsNullOrEmpty(detected) && knownLanguages != null && mLanguages.Length > 0 ? mLanguages[0] : detected);
			}
			return mLanguage;
		}
		set
		{
			mChosen = true;
			Select(value);
			if (updateLanguage != null)
			{
				string actual = updateLanguage(value);
				if (!string.IsNullOrEmpty(actual) && actual != mLanguage) Select(actual);
			}
			PlayerPrefs.SetString("Language", mLanguage);
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
				if (go.transform.parent == null) go.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
			if (onLocalize != null) onLocalize();
		}
	}

	// What a new process starts from (EngineHost.Reset): no table read, no hooks, no language.
	internal static void Forget()
	{
		mLoaded = mChosen = false;
		mLanguages = null;
		mLanguage = null;
		mDictionary.Clear();
		mDetect = null;
		updateLanguage = null;
		onLocalize = null;
	}

	// A language the table does not have leaves the current one (or the table's first) in place.
	static void Select(string name)
	{
		Load();
		int index = mLanguages != null && name != null ? Array.IndexOf(mLanguages, name) : -1;
		if (index >= 0 || mLanguages == null || mLanguages.Length == 0)
		{
			mLanguage = name ?? "";
			mIndex = Math.Max(index, 0);
		}
		else if (mLanguage == null)
		{
			mLanguage = mLanguages[0];
			mIndex = 0;
		}
	}

	// The key's text in the current language; the key itself when the table lacks it.
	public static string Get(string key)
	{
		if (key == null) return null;
		string lang = language;
		string[] values;
		if (lang != null && mDictionary.TryGetValue(key, out values) && mIndex < values.Length) return values[mIndex];
		return key;
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	public static bool Exists(string key)
	{
		Load();
		return key != null && mDictionary.ContainsKey(key);
	}

	static void Load()
	{
		if (mLoaded) return;
		mLoaded = true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<List<string>> rows = ReadCsv(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length; ++i)
				values[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : "";
			mDictionary[row[0]] = values;
		}
	}

	static List<List<string>> ReadCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
				row = new List<string>();
				field.Length = 0;
				any = false;
			}
			else field.Append(c);
		}
		if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}
