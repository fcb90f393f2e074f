using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TelreTra.Services.ServiceSupport
{
    public static class FileAccessControl
    {
        private static Dictionary<string, AccessControl> _access;
        private static readonly object obj = new object();
        public static void ReleaseConnection(string fileName)
        {
            lock (obj)
                if (_access != null && _access.ContainsKey(fileName))
                {
                    var ac = _access[fileName];
                    ac.SQLiteConnection = null;
                    _access.Remove(fileName);
                }
        }

        public static void CloseConnections()
        {
            lock (obj)
                if (_access != null)
                    foreach (var ac in _access)
                        ac.Value.SQLiteConnection = null;
        }

        public static void UnlockFile(string fileName, bool downloaded = false)
        {
            AccessControl control;
            lock (obj)
                if (_access != null && _access.TryGetValue(fileName, out control))
                {
                    control.Locked = false;
                    control.References--;
                    control.WriteAccess = false;

                    if (downloaded || control.References < 1)
                    {
                        control.SQLiteConnection = null;
                        _access.Remove(fileName);
                    }
                }
        }
    }
}
