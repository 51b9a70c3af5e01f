// Stand-in for the Unity engine: UnityEngine.Debug, writing to standard output and raising
// Application.logMessageReceived as the engine's log does.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log, Environment.StackTrace);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning, Environment.StackTrace);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, Environment.StackTrace);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? string.Empty);
        }

        private static void Write(object message, LogType type, string stackTrace)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLogMessage(text, stackTrace, type);
        }
    }
}
