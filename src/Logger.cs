/*
 * Static logging helpers over the Unity console. The prefixed overloads only tag a message and
 * forward it; the unprefixed ones also record it in errors, a short in-memory history. Once
 * RegisterCustomLogHandler has run, HandleLog records every console message and reports errors to
 * StatisticCollector.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Logger
{
    public static bool DebugLogEnabled;

	static UnityEngine.Application.LogCallback primaryLogCallback;
    static UnityEngine.Application.LogCallback secondaryLogCallback;

	/// <summary>
	/// With NONE the text is unchanged; otherwise the enum name is wrapped in a rich-text color
	/// tag, e.g. "[&lt;color=#7A7AA3&gt;X&lt;/color&gt;] msg" for a kind named X.
	/// </summary>
	static string GetPrefix(LogPrefixKind logPrefix, string s)
	{
		if (logPrefix == LogPrefixKind.NONE)
			return s;
		return "[<color=#7A7AA3>" + logPrefix  + "</color>] " + s;
	}

	public static void e(LogPrefixKind logPrefix, string s)
	{
		UnityEngine.Debug.LogError(GetPrefix(logPrefix, s));
	}
	public static void d(LogPrefixKind logPrefix, string s)
	{
		UnityEngine.Debug.Log(GetPrefix(logPrefix, s));
	}
	public static void w(LogPrefixKind logPrefix, string s)
	{
		UnityEngine.Debug.LogWarning(GetPrefix(logPrefix, s));
	}

	public static List<ErrorWithKind> errors = new List<ErrorWithKind>();
	public static void LogError(string s)
	{
		AddError(s, ErrorKind.Error);
		UnityEngine.Debug.LogError(s);
	}
	public static void LogWarning(string s)
	{
		AddError(s, ErrorKind.Warning);
		UnityEngine.Debug.LogWarning(s);
	}
	public static void Log(string s)
	{
		AddError(s, ErrorKind.Debug);
		UnityEngine.Debug.Log(s);
	}

	public static void e(string s)
	{
		AddError(s, ErrorKind.Error);
		UnityEngine.Debug.LogError(s);
	}
	public static void d(string s)
	{
		AddError(s, ErrorKind.Debug);
		UnityEngine.Debug.Log(s);
	}
	public static void w(string s)
	{
		AddError(s, ErrorKind.Warning);
		UnityEngine.Debug.LogWarning(s);
	}
	/// <summary>
	/// Trims to ten entries before adding, so the list holds at most eleven. A message equal to the
	/// last entry is skipped whatever its kind, so "A","A","B" stores two entries. This also keeps
	/// a message sent through LogError and then seen again by HandleLog from being stored twice.
	/// </summary>
	private static void AddError(string s, ErrorKind kind)
	{
		while (errors.Count > 10)
		{
			errors.RemoveAt(0);
		}
		if (errors.Count == 0 || errors[errors.Count - 1].Message != s)
		{
			errors.Add(new ErrorWithKind() { Message = s, ErrorKind = kind });
		}
	}
	public static object describe(byte[] data)
	{
		return new object();
	}

    static void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Error-level messages go to StatisticCollector unless they contain one of three network
        // message fragments.
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            if (!logString.Contains("because the networkView 'AllocatedID:")
                && !logString.Contains("not found during lookup")
                && !logString.Contains("Couldn't perform remote Network.Destroy"))
            {
                StatisticCollector.Error(type, logString, stackTrace, false);
            }
        }
        switch (type)
        {
            case LogType.Assert:
            case LogType.Exception:
            case LogType.Error:
                AddError(logString, ErrorKind.Error);
                break;
            case LogType.Warning:
                AddError(logString, ErrorKind.Warning);
                break;
            case LogType.Log:
                AddError(logString, ErrorKind.Debug);
                break;
            // Any other log type is recorded as an error.
            default:
                AddError(logString, ErrorKind.Error);
                break;
        }
    }

    /// <summary>
    /// Each call adds another subscription, so repeated calls run HandleLog several times per
    /// message; pair it with UnRegisterCustomLogHandler.
    /// </summary>
    public static void RegisterCustomLogHandler()
    {
        UnityEngine.Application.logMessageReceived += HandleLog;
    }
    public static void UnRegisterCustomLogHandler()
    {
        UnityEngine.Application.logMessageReceived -= HandleLog;
    }
}
