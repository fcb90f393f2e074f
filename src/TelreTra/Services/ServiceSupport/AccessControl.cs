/*
 * Wraps one SQLite connection for a file, together with a lock flag, a reference count and a
 * write-access switch that changes the connection's journal mode. If WriteAccess is set true
 * before a connection is assigned, the new connection takes AppEnvironment.JournalMode. Setting it
 * false while a connection is open returns that connection to DELETE mode. Assigning a connection
 * disposes the one held before, so assigning null closes it.
 */
using Newtonsoft.Json;
using TelreTra.DataObject;
using OMN3Example.Services.Utils;
using SQLite;
using Xamarin.Essentials;
using AppEnvironment = TelreTra.DataObject.AppEnvironment;

namespace TelreTra.Services.ServiceSupport
{
    public class AccessControl
    {
        public volatile bool Locked;
        public volatile bool OnDisk;
        /// <summary>
        /// Number of opens not yet matched by unlocks, kept by FileAccessControl.
        /// </summary>
        public int References;
        private string _fileName;
        private SQLiteConnection _connection;
        private bool _writeAccess;

        public bool WriteAccess
        {
            get => _writeAccess;
            set
            {
                if (value != _writeAccess)
                {
                    _writeAccess = value;
                    if (value == false && _connection != null)
                    {
                        // Change Journal mode back to memory and destroy old journal
                        _connection.ExecuteScalar<string>($"pragma journal_mode=memory");

                        // Use DELETE if file is small
                        _connection.ExecuteScalar<string>($"pragma journal_mode=DELETE");
                    }
                }
            }
        }

        public string FileName
        {
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                }
            }
        }

        public SQLiteConnection SQLiteConnection
        {
            get => _connection;
            set
            {
                if (value != _connection)
                {
                    // Replacing or clearing the connection disposes the old one, so no caller may
                    // keep using a connection it fetched earlier.
                    _connection?.Dispose();
                    _connection = value;
                    if (value != null && _writeAccess)
                    {
                        _connection.ExecuteScalar<string>($"pragma journal_mode={AppEnvironment.JournalMode}");
                    }
                }
            }
        }
    }
}
