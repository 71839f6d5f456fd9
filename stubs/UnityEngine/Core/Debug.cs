// Headless UnityEngine stand-in: logging into Headless.LogWriter; errors and exceptions are also kept in Headless.Errors.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Headless.LogWriter.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Headless.LogWriter.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Headless.LogError("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Headless.LogError("Exception: " + exception);
        }
    }
}
