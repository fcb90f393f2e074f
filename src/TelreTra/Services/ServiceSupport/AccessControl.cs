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
        public int References;
        private string _fileName;
        private SQLiteConnection _sqlConnectionX;
        private bool _writeAccess;

        public bool WriteAccess
        {
            get => _writeAccess;
            set
            {
                if (value != _writeAccess)
                {
                    _writeAccess = value;
                    if (value == false && _sqlConnectionX != null)
                    {
                        // Change Journal mode back to memory and destroy old journal
                        _sqlConnectionX.ExecuteScalar<string>($"pragma journal_mode=memory");

                        // Use DELETE if file is small
                        _sqlConnectionX.ExecuteScalar<string>($"pragma journal_mode=DELETE");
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
            get => _sqlConnectionX;
            set
            {
                if (value != _sqlConnectionX)
                {
                    _sqlConnectionX?.Dispose();
                    _sqlConnectionX = value;
                    if (value != null && _writeAccess)
                    {
                        _sqlConnectionX.ExecuteScalar<string>($"pragma journal_mode={AppEnvironment.JournalMode}");
                    }
                }
            }
        }
    }
}
