using System;
using System.IO;
using System.Linq;
using System.Threading;
using RENVAVAN;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.OGrids;
using TelreTra.Services.ServiceSupport;
using OMN3Example.Services.Utils;
using SQLite;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    public class TileIO : ITileIOService
    {
        private static string _directory;
        private static readonly SemaphoreSlim TileWrite = new SemaphoreSlim(1, 1);
        private IDownloadServiceNew _downloadService;
        private int CachedMapIndexMapTypeId = 0;

        private static string Directory
        {
            get
            {
                if (_directory == null)
                    _directory = Preferences.Get("TileIODir", AppDir.Default(FileSystem.AppDataDirectory));

                return _directory;
            }
        }

        public void SetDirectory(string dir)
        {
            _directory = dir;
        }

        public void RemoveAllFiles(int mapTypeId, String fileName)
        {
            const int maxAttempts = 20;
            int i = 0;

            while (FileAccessControl.HasFileWriteAccess(fileName) == false)
            {
                if(++i >= maxAttempts)
                    return;
                
                System.Threading.Thread.Sleep(250);
            }
            
            FileAccessControl.ReleaseConnection(fileName);
            FileAccessControl.OpenConnection(fileName);

            var connection = FileAccessControl.SQLiteConnection(fileName);

            if (LocalTileTable.TableExists(connection)) connection.DeleteAll<DbTile>();
            if (LocalIndexTable.TableExists(connection)) connection.DeleteAll<DbIndex>();

            FileAccessControl.UnlockFile(fileName);
        }

        public void RemoveFiles(int mapTypeId, string fileName)
        {
            if (!File.Exists(fileName))
                return;

            const int maxAttempts = 20;
            int i = 0;

            while (FileAccessControl.HasFileWriteAccess(fileName) == false)
            {
                if(++i >= maxAttempts)
                    return;
                
                System.Threading.Thread.Sleep(250);
            }
            
            FileAccessControl.ReleaseConnection(fileName);
            FileAccessControl.OpenConnection(fileName);

            var connection = FileAccessControl.SQLiteConnection(fileName);

            var tiles = connection.Table<DbTile>().ToList();
            var indexTable = connection.Table<DbIndex>().Take(1).ToList();

            connection.DeleteAll<DbTile>();
            connection.DeleteAll<DbIndex>();

            foreach (var tile in tiles)
            {
                try
                {
                    connection.Insert(tile, nameof(DbTile));
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            foreach (var index in indexTable)
            {
                try
                {
                    connection.Insert(index, nameof(DbIndex));
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            FileAccessControl.UnlockFile(fileName);

            FileAccessControl.CloseConnections();
        }

        public void UnLoadMapIndex()
        {
            CachedMapIndexMapTypeId = 0;
        }
    }
}
