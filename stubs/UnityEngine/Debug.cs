// Stand-in for UnityEngine.Debug (Unity engine), written from the calls in src/: writes to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Set by the host to see or capture the log; defaults to the console.
        public static Action<LogType, string> Sink = (type, text) =>
        {
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
        };

        public static void Log(object message)
        {
            Sink(LogType.Log, message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Sink(LogType.Warning, message?.ToString() ?? "Null");
        }

        public static void LogError(object message)
        {
            Sink(LogType.Error, message?.ToString() ?? "Null");
        }

        public static void LogException(Exception exception)
        {
            Sink(LogType.Exception, exception.ToString());
        }
    }

    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }
}
