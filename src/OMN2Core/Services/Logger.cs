using TelreTra.Managers;

namespace OMN2Core.Services
{
    /// <summary>
    /// Writes what happened, with where and how serious, to the console's error output.
    /// </summary>
    public static class Logger
    {
        public enum LogSeverity
        {
            Info,
            Warning,
            Error
        }

        public static void Log(string aMessage, string aDetail, string aWhere, LogSeverity aSeverity)
        {
            LogHelper.SimpleTrace(aSeverity.ToString(), string.IsNullOrEmpty(aDetail) ? $"{aWhere}: {aMessage}" : $"{aWhere}: {aMessage} ({aDetail})");
        }
    }
}
