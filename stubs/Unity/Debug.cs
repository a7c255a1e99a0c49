// Stand-in for the Unity engine: Debug logging to Console.Out ("[Log] ", "[Warning] ", "[Error] " prefixes).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes log messages to standard output with a level prefix while logEnabled is true.
    /// </summary>
    public class Logger
    {
        public bool logEnabled = true;

        internal void Write(string prefix, object message)
        {
            if (logEnabled)
            {
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();

        public static Logger unityLogger { get { return s_Logger; } }

        public static void Log(object message) { s_Logger.Write("[Log] ", message); }
        public static void LogWarning(object message) { s_Logger.Write("[Warning] ", message); }
        public static void LogError(object message) { s_Logger.Write("[Error] ", message); }
    }
}
