// Stand-in for the Unity engine: Debug (log to standard output and to the log callback) and LogType.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The kinds of log message.
    /// </summary>
    public enum LogType
    {
        /// <summary>An error.</summary>
        Error = 0,
        /// <summary>A failed assertion.</summary>
        Assert = 1,
        /// <summary>A warning.</summary>
        Warning = 2,
        /// <summary>A plain message.</summary>
        Log = 3,
        /// <summary>An exception.</summary>
        Exception = 4
    }

    /// <summary>
    /// Logging. Messages go to standard output (while EngineHost.LogToConsole) and to the handler
    /// set with Application.RegisterLogCallback. Drawing helpers do nothing.
    /// </summary>
    public static class Debug
    {
        static bool s_InCallback;

        /// <summary>
        /// Logs a message.
        /// </summary>
        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), null);
        }

        /// <summary>
        /// Logs a message about an object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, Text(message), null);
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), null);
        }

        /// <summary>
        /// Logs a warning about an object.
        /// </summary>
        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, Text(message), null);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), null);
        }

        /// <summary>
        /// Logs an error about an object.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message), null);
        }

        /// <summary>
        /// Logs an exception with its stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        /// <summary>
        /// Logs an exception thrown by an object's code.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(LogType type, string message, string stackTrace)
        {
            if (EngineHost.LogToConsole)
            {
                switch (type)
                {
                    case LogType.Log:
                        Console.WriteLine(message);
                        break;
                    case LogType.Warning:
                        Console.WriteLine("Warning: " + message);
                        break;
                    case LogType.Exception:
                        Console.WriteLine(message);
                        if (stackTrace.Length > 0)
                        {
                            Console.WriteLine(stackTrace);
                        }
                        break;
                    default:
                        Console.WriteLine("Error: " + message);
                        break;
                }
            }
            Application.LogCallback handler = Application.s_LogCallback;
            if (handler == null || s_InCallback)
            {
                return;
            }
            if (stackTrace == null)
            {
                stackTrace = new System.Diagnostics.StackTrace(2, false).ToString();
            }
            s_InCallback = true;
            try
            {
                handler(message, stackTrace, type);
            }
            finally
            {
                s_InCallback = false;
            }
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        /// <summary>
        /// Does nothing (editor drawing).
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }

        /// <summary>
        /// Does nothing (pauses the editor).
        /// </summary>
        public static void Break()
        {
        }
    }
}
