using TelreTra.Managers;

namespace OMN3.Services
{
    /// <summary>
    /// Traces what the services do, on the console's error output.
    /// </summary>
    public static class Trace
    {
        public static void Info(string aFormat, params object[] aArgs)
        {
            LogHelper.SimpleTrace("Info", string.Format(aFormat, aArgs));
        }
    }
}
