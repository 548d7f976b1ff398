/*
 * Wraps UnityEngine.Debug so that each distinct message text is logged at most once while the
 * process runs. Every public overload goes through LogOnce. LogOnce keys a static set on
 * message.ToString() and only then passes the message to the Debug method that matches its
 * LogType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class DebugOnce
{
    private static bool                logsEnabled  = true;
    private static HashSet<string>     onceMessages = new HashSet<string>();

    public static void Log(object message)
    {
        LogOnce(message, LogType.Log, null);
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Log, context);
    }

    public static void LogWarning(object message)
    {
        LogOnce(message, LogType.Warning, null);
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Warning, context);
    }

    public static void LogError(object message)
    {
        LogOnce(message, LogType.Error, null);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Error, context);
    }

    public static void LogException(Exception exception)
    {
        // Exceptions are deduplicated by their ToString() text, which includes the stack trace
        // once thrown. The same exception type thrown from two different places is therefore
        // logged twice.
        LogOnce(exception, LogType.Exception, null);
    }

    public static void LogException(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Exception, context);
    }

    public static void LogAssert(object message)
    {
        LogOnce(message, LogType.Assert, null);
    }

    public static void LogAssert(object message, UnityEngine.Object context)
    {
        LogOnce(message, LogType.Assert, context);
    }

    private static void LogOnce(object message, LogType logType, UnityEngine.Object context)
    {
        // When logsEnabled is false, messages are neither logged nor remembered.
        if (!logsEnabled)
            return;
        // The key ignores log type and context. Logging "x" as a warning after logging it as a
        // plain log prints nothing.
        if (onceMessages.Contains(message.ToString()))
            return;
        // The set only grows, so every distinct text stays in memory.
        onceMessages.Add(message.ToString());
        Log(message, logType, context);
    }

    private static void Log(object message, LogType logType, UnityEngine.Object context)
    {
        switch (logType)
        {
            case LogType.Log:
                Debug.Log(message, context);
                break;
            case LogType.Warning:
                Debug.LogWarning(message, context);
                break;
            case LogType.Error:
                Debug.LogError(message, context);
                break;
            case LogType.Exception:
                // A message that is not an Exception is wrapped in one here. Anything
                // Debug.LogException throws is swallowed.
                try
                {
                    Debug.LogException(message as Exception ?? new Exception(message.ToString()), context);
                }
                catch (Exception)
                {
                    
                }
            	break;
            case LogType.Assert:
                
                break;
        }
    }
}
