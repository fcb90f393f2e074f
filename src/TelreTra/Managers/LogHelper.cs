using System;

namespace TelreTra.Managers
{
    public enum LogType
    {
        GeneralException
    }

    /// <summary>
    /// Writes what went wrong, and what the map lists are doing, to the console's error output.
    /// </summary>
    public static class LogHelper
    {
        public static void ProcessException(Exception exception, LogType logType, string message)
        {
            Console.Error.WriteLine($"{logType}: {message}: {exception.Message}");
        }

        public static void SimpleTrace(string category, string message)
        {
            Console.Error.WriteLine($"{category}: {message}");
        }
    }
}
