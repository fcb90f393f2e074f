/*
 * Keeps one AccessControl per file name in a static map guarded by a single lock, so all callers
 * share one SQLite connection per file. The expected order is OpenConnection, then
 * SQLiteConnection to fetch the connection, then UnlockFile. Each open raises a reference count
 * and each unlock lowers it; when the count reaches zero the entry and its connection are dropped.
 * ReleaseConnection and CloseConnections drop connections whatever the count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TelreTra.Services.ServiceSupport
{
    public static class FileAccessControl
    {
        /// <summary>
        /// Keys are the names exactly as passed and compared case-sensitively, so two spellings of
        /// one path get separate entries.
        /// </summary>
        private static Dictionary<string, AccessControl> _access = new Dictionary<string, AccessControl>();
        private static readonly object _lock = new object();
        /// <summary>
        /// Whether the file is free to be written: no one holds it locked.
        /// </summary>
        public static bool HasFileWriteAccess(string fileName)
        {
            // A name with no entry also counts as writable.
            lock (_lock)
                return !(_access.TryGetValue(fileName, out var ac) && ac.Locked);
        }

        /// <summary>
        /// Opens the file for writing and locks it until UnlockFile.
        /// </summary>
        public static void OpenConnection(string fileName)
        {
            lock (_lock)
            {
                if (!_access.TryGetValue(fileName, out var ac))
                {
                    ac = new AccessControl { FileName = fileName };
                    _access[fileName] = ac;
                }
                ac.Locked = true;
                ac.References++;
                // Write access is switched on before any new connection is assigned, so that
                // connection gets the configured journal mode.
                ac.WriteAccess = true;
                if (ac.SQLiteConnection == null)
                    ac.SQLiteConnection = new SQLite.SQLiteConnection(fileName);
            }
        }

        public static SQLite.SQLiteConnection SQLiteConnection(string fileName)
        {
            lock (_lock)
                return _access.TryGetValue(fileName, out var ac) ? ac.SQLiteConnection : null;
        }

        public static void ReleaseConnection(string fileName)
        {
            lock (_lock)
                if (_access != null && _access.ContainsKey(fileName))
                {
                    var ac = _access[fileName];
                    // Clearing the connection disposes it. Removing the entry also drops its
                    // reference count, so a later UnlockFile for this name does nothing.
                    ac.SQLiteConnection = null;
                    _access.Remove(fileName);
                }
        }

        public static void CloseConnections()
        {
            // Entries stay in the map with no connection, and the next OpenConnection for one of
            // them opens a fresh connection.
            lock (_lock)
                if (_access != null)
                    foreach (var ac in _access)
                        ac.Value.SQLiteConnection = null;
        }

        public static void UnlockFile(string fileName, bool downloaded = false)
        {
            AccessControl control;
            lock (_lock)
                if (_access != null && _access.TryGetValue(fileName, out control))
                {
                    control.Locked = false;
                    control.References--;
                    control.WriteAccess = false;

                    // Example: two opens give References 2. The first unlock leaves 1 and keeps
                    // the connection; the second leaves 0 and disposes it. With downloaded set,
                    // the entry is removed at once.
                    if (downloaded || control.References < 1)
                    {
                        control.SQLiteConnection = null;
                        _access.Remove(fileName);
                    }
                }
        }
    }
}
