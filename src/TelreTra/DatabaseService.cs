using System.Collections.Concurrent;

namespace TelreTra
{
    /// <summary>
    /// The databases of the open GPX files, by the name createNamefromXml gives them.
    /// </summary>
    public static class DatabaseService
    {
        public static ConcurrentDictionary<string, bool> OpenDatabases { get; } = new ConcurrentDictionary<string, bool>();

        public static void CloseDatabase(string aId)
        {
            OpenDatabases.TryRemove(aId, out _);
        }
    }
}
