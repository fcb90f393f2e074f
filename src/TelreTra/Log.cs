using System;

namespace TelreTra
{
    /// <summary>
    /// The app's error log, on the standard error output.
    /// </summary>
    public static class Log
    {
        public static void Error(Exception aException, string aSource)
        {
            Console.Error.WriteLine($"{DateTime.Now:O} {aSource}: {aException}");
        }
    }
}
