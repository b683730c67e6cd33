// Stand-in for UnityEngine.Debug and ILogger (engine): one line per message on standard output, kept for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>
    /// Declares only these logging calls, while Unity's ILogger also has members such as
    /// logHandler, logEnabled, filterLogType and IsLogTypeAllowed.
    /// </summary>
    public interface ILogger
    {
        void Log(string tag, object message);
        void Log(LogType logType, string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
    }

    internal sealed class Logger : ILogger
    {
        public void Log(string tag, object message)
        {
            Debug.Write(LogType.Log, tag + ": " + message, "");
        }

        public void Log(LogType logType, string tag, object message)
        {
            Debug.Write(logType, tag + ": " + message, "");
        }

        public void LogWarning(string tag, object message)
        {
            Debug.Write(LogType.Warning, tag + ": " + message, "");
        }

        public void LogError(string tag, object message)
        {
            Debug.Write(LogType.Error, tag + ": " + message, "");
        }

        public void LogException(Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    public static class Debug
    {
        internal static readonly List<string> lines = new List<string>();
        static readonly ILogger logger = new Logger();

        public static ILogger unityLogger
        {
            get { return logger; }
        }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string line = "[" + type + "] " + message;
            lines.Add(line);
            Console.WriteLine(line);
            Application.RaiseLog(message, stackTrace, type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), "");
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), "");
        }

        /// <summary>
        /// Empty body, so nothing is drawn, whereas Unity draws the ray as a line in the Scene view
        /// for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }
}
