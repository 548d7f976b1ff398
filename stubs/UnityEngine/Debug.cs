// Stand-in for UnityEngine.Debug: prints to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to point at that object from the
		/// editor's console.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Console.WriteLine("[exception] " + exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(LogType type, object message)
		{
			Emit(type, message == null ? "Null" : message.ToString(), null);
		}

		static void Emit(LogType type, string text, string stackTrace)
		{
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[warning] " : "[" + type.ToString().ToLowerInvariant() + "] ";
			Console.WriteLine(prefix + text);
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
