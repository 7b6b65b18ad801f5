// Stand-in for UnityEngine's Debug (not Unity's code): Log to standard output, warnings/errors/exceptions to standard error.
using System;

namespace UnityEngine
{

    public static class Debug
    {
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Console.Out.WriteLine(S(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + S(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + S(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
