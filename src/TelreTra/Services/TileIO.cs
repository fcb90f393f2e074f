/*
 * Reads and writes map tiles kept in SQLite .db3 tile stores under a tiles folder, and lists and
 * downloads stores from the map server. A tile is looked up by quad key first in the store whose
 * name is the longest start of the key, then in the folder's store of singly saved tiles. Writes
 * and removals go through FileAccessControl, so they share its per-file connections and locks. The
 * map server's index.json for one map type is cached in _mapIndex and feeds FileNames and
 * FileExists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMN3.macOS.Map;
using omn3Functions.Shared.Map;
using SkiaSharp;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.OGrids;
using TelreTra.Services.ServiceSupport;
using OMN3Example.Services.Utils;
using SQLite;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    public class TileIO : ITileIOService, IFilePathService
    {
        /// <summary>
        /// Static, so SetDirectory changes the tiles folder for every instance.
        /// </summary>
        private static string _directory;
        /// <summary>
        /// Allows only one tile write at a time, across all instances.
        /// </summary>
        private static readonly SemaphoreSlim TileWrite = new SemaphoreSlim(1, 1);
        private IDownloadServiceNew _downloadService;
        private readonly IMapTypeService _mapTypeService;
        /// <summary>
        /// 0 marks that no index is cached. UnLoadMapIndex sets it back, so the next load for a
        /// nonzero map type reads the index again.
        /// </summary>
        private int CachedMapIndexMapTypeId = 0;
        private List<DbIndex> _mapIndex;

        /// <summary>
        /// The file of the tiles that were fetched one by one, in a folder of the tiles folder.
        /// </summary>
        private const string StoredTiles = "str";

        private static string Directory
        {
            get
            {
                // The preference is read only once and then cached; later changes to it reach this
                // class only through SetDirectory.
                if (_directory == null)
                    _directory = Preferences.Get("TileIODir", AppDir.Default(Xamarin.Essentials.FileSystem.AppDataDirectory));

                return _directory;
            }
        }

        public TileIO(IDownloadServiceNew downloadService, IMapTypeService mapTypeService)
        {
            _downloadService = downloadService;
            _mapTypeService = mapTypeService;
        }

        public string TilesPath => Directory;

        public void SetDirectory(string dir)
        {
            _directory = dir;
        }

        public void RemoveAllFiles(int mapTypeId, String fileName)
        {
            const int maxAttempts = 20;
            int i = 0;

            // Gives up after the twentieth check, having slept 19 times (about 4.75 seconds), and
            // then deletes nothing; the calling thread blocks while it waits.
            while (FileAccessControl.HasFileWriteAccess(fileName) == false)
            {
                if(++i >= maxAttempts)
                    return;
                
                System.Threading.Thread.Sleep(250);
            }
            
            // Dropping any held entry first makes OpenConnection start a fresh connection with a
            // reference count of 1.
            FileAccessControl.ReleaseConnection(fileName);
            FileAccessControl.OpenConnection(fileName);

            var connection = FileAccessControl.SQLiteConnection(fileName);

            // Only tables that exist are emptied; the file itself stays.
            if (LocalTileTable.TableExists(connection)) connection.DeleteAll<DbTile>();
            if (LocalIndexTable.TableExists(connection)) connection.DeleteAll<DbIndex>();

            // The count falls to 0 here, so the connection is disposed and the entry removed.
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

            // All tiles and only the first index row are read before the tables are emptied, then
            // written back in one transaction. After a commit, a store that had three index rows
            // keeps one.
            var tiles = connection.Table<DbTile>().ToList();
            var indexTable = connection.Table<DbIndex>().Take(1).ToList();

            connection.BeginTransaction();
            connection.DeleteAll<DbTile>();
            connection.DeleteAll<DbIndex>();

            var lost = false;
            foreach (var tile in tiles)
            {
                try
                {
                    connection.Insert(tile);
                }
                catch (Exception)
                {
                    // A tile that can't go back in leaves the store as it was.
                    lost = true;
                }
            }

            foreach (var index in indexTable)
            {
                try
                {
                    connection.Insert(index);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // A failed tile insert rolls back to the rows as they were; failed index inserts do
            // not change the outcome.
            if (lost)
                connection.Rollback();
            else
                connection.Commit();

            FileAccessControl.UnlockFile(fileName);

            // Disposes every registered connection, not only this file's; the entries stay.
            FileAccessControl.CloseConnections();
        }

        public void UnLoadMapIndex()
        {
            CachedMapIndexMapTypeId = 0;
        }

        public SKBitmap LoadSkBitmap(string quad) => BytesToSkBitmap(LoadDbTile(quad)?.Image);

        public SKImage LoadSkImage(string quad) => BytesToSkImage(LoadDbTile(quad)?.Image);

        /// <summary>
        /// The tile from the store in the folder whose name is the longest start of the quad, else
        /// from the folder's stored tiles.
        /// </summary>
        public DbTile LoadDbTile(string quad, string folder = "")
        {
            var path = Path.Combine(Directory, folder);
            // For quad 0123 it tries 0123.db3, 012.db3, 01.db3 and 0.db3, then str.db3. An empty
            // quad tries only str.db3.
            for (int length = quad.Length; length > 0; length--)
            {
                var tile = ReadTile(Path.Combine(path, quad.Substring(0, length) + ".db3"), quad);
                if (tile != null)
                    return tile;
            }

            return ReadTile(Path.Combine(path, StoredTiles + ".db3"), quad);
        }

        public async Task<byte[]> SaveS3Tile(string quad, byte[] s3tile)
        {
            // Stored with version and processed 0 in the tiles folder's own str.db3; the bytes are
            // returned unchanged.
            await SaveDbTile(quad, s3tile, 0, 0);
            return s3tile;
        }

        /// <summary>
        /// Keeps the tile in a store of stored tiles: folder "str" is the tiles folder's own, and
        /// "7/str" that of map type 7, where LoadDbTile(quad, "7") finds it.
        /// </summary>
        public async Task SaveDbTile(string quad, byte[] bytes, UInt16 version, UInt16 processed, string folder = "str")
        {
            var fileName = Path.Combine(Directory, folder + ".db3");
            // Creates the folder, such as the map type folder for 7/str, before the store file is
            // opened.
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(fileName));

            await TileWrite.WaitAsync();
            try
            {
                FileAccessControl.OpenConnection(fileName);
                var connection = FileAccessControl.SQLiteConnection(fileName);
                // CreateTable adds the table when the store is new; InsertOrReplace overwrites any
                // row with the same primary key.
                connection.CreateTable<DbTile>();
                connection.InsertOrReplace(new DbTile { SubQuad = quad, Version = version, Processed = processed, Size = bytes.Length, Image = bytes });
                FileAccessControl.UnlockFile(fileName);
            }
            finally
            {
                // Released in finally, so a failed write does not block later writes.
                TileWrite.Release();
            }
        }

        public SKImage BytesToSkImage(byte[] bytes) => bytes == null || bytes.Length == 0 ? null : SKImage.FromEncodedData(bytes);

        public SKBitmap BytesToSkBitmap(byte[] bytes) => bytes == null || bytes.Length == 0 ? null : SKBitmap.Decode(bytes);

        public Task<List<string>> FilesToRemove(Coverage coverage, string mapId, int mapTypeId, CancellationToken token)
        {
            var folder = Path.Combine(Directory, mapTypeId.ToString());
            if (!System.IO.Directory.Exists(folder))
                return Task.FromResult(new List<string>());

            // Returns store names without extension, leaving out str and, when a coverage is
            // given, stores outside it. A missing folder gives an empty list.
            return Task.FromResult(System.IO.Directory.GetFiles(folder, "*.db3")
                .Select(Path.GetFileNameWithoutExtension)
                .Where(name => name != StoredTiles && (coverage == null || coverage.IntersectsTile(name)))
                .ToList());
        }

        /// <summary>
        /// Downloads the tile store from the map type's tile-store files into its folder; while it
        /// downloads, it is in the download queue.
        /// </summary>
        public async Task DownloadDb3Async(string fileName, int mapTypeId, FileDownloadProgress fileDownloadProgress, string fileExtension, CancellationToken cancellationToken)
        {
            // The URL is the map type's file base plus name and extension. For map type 7 and
            // extension .db3, the file lands at Directory/7/name.db3.
            var url = await _mapTypeService.Files1Async(mapTypeId) + fileName + fileExtension;
            var path = Path.Combine(Directory, mapTypeId.ToString(), fileName + fileExtension);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Drops any open connection on the target so the download can replace the file.
            FileAccessControl.ReleaseConnection(path);
            OMN3.Helpers.MapsHelper.Enqueue(path, url);
            try
            {
                await _downloadService.GetBlobAsFileAsync(url, path, mapTypeId, true, fileDownloadProgress, cancellationToken);
            }
            finally
            {
                // Leaves the queue even when the download fails or is cancelled.
                OMN3.Helpers.MapsHelper.Dequeue(path);
            }
        }

        public async Task<bool> HeightTileExists(int mapTypeId, int x, int y)
        {
            var level = await _mapTypeService.MaxZoomAsync(mapTypeId);
            // Converts the tile position at the map type's maximum zoom into a quad key and looks
            // for it in that map type's folder.
            return LoadDbTile(GoogleMaps.TileXYToQuadKey(x, y, level), mapTypeId.ToString()) != null;
        }

        /// <summary>
        /// The version of a tile store on disk, as its index row holds it; 0 when there is none.
        /// </summary>
        public Task<int> MaxVersion(string fileName)
        {
            // A path that exists is used as it is. Otherwise the name is looked up in each map
            // type folder and the first match is used.
            var path = File.Exists(fileName) ? fileName : StorePaths(fileName).FirstOrDefault();
            if (path == null)
                return Task.FromResult(0);

            // Opens read-only. A missing index table gives 0, and DefaultIfEmpty gives 0 for an
            // empty one; otherwise the largest MaxVersion is returned.
            using (var connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly))
                return Task.FromResult(LocalIndexTable.TableExists(connection)
                    ? connection.Table<DbIndex>().Select(i => i.MaxVersion).DefaultIfEmpty(0).Max()
                    : 0);
        }

        /// <summary>
        /// The tile stores that the map server has for the map type within the coverage.
        /// </summary>
        public async Task<List<string>> FileNames(Coverage coverage, int mapTypeId, CancellationToken token, bool ignoreMaxZoomLevelMinusOne = false)
        {
            await UpdateMapIndexIfRequiredAsync(mapTypeId, token);
            if (_mapIndex == null)
                return new List<string>();

            var maxZoom = await _mapTypeService.MaxZoomAsync(mapTypeId);
            // With the flag set, stores one level above the maximum zoom are dropped; for maxZoom
            // 14 that means quads of 13 characters.
            return _mapIndex
                .Where(i => (coverage == null || coverage.IntersectsTile(i.Quad)) && !(ignoreMaxZoomLevelMinusOne && i.Quad.Length == maxZoom - 1))
                .Select(i => i.Quad)
                .ToList();
        }

        /// <summary>
        /// Reads the map server's index of the map type's tile stores, unless it is the one held.
        /// </summary>
        public async Task UpdateMapIndexIfRequiredAsync(int mapTypeId, CancellationToken cancellationToken = new())
        {
            // After a failed load _mapIndex is null, so the next call tries again.
            if (CachedMapIndexMapTypeId == mapTypeId && _mapIndex != null)
                return;

            try
            {
                // The index is the UTF-8 JSON file index.json at the map type's file base.
                var bytes = await _downloadService.GetBlobAsBytesAsync(await _mapTypeService.Files1Async(mapTypeId) + "index.json", mapTypeId, cancellationToken);
                _mapIndex = JsonConvert.DeserializeObject<List<DbIndex>>(System.Text.Encoding.UTF8.GetString(bytes));
                CachedMapIndexMapTypeId = mapTypeId;
            }
            catch (Exception) when (!cancellationToken.IsCancellationRequested)
            {
                // Other failures clear the index. When cancellation is requested, the exception
                // propagates and the previous list stays.
                _mapIndex = null;
            }
        }

        public async Task<bool?> FileExists(string fileName, int mapTypeId)
        {
            await UpdateMapIndexIfRequiredAsync(mapTypeId);
            // Null when the index could not be loaded, as distinct from false for a store the
            // index lacks.
            return _mapIndex?.Any(i => i.Quad == fileName);
        }

        /// <summary>
        /// Looks in every map type folder, not in the tiles folder itself.
        /// </summary>
        public bool Db3ExistsOnDisk(string quad) => StorePaths(quad).Any();

        public Task<byte[]> LoadFileAsync(string quad, int mapTypeId)
        {
            // Runs on the thread pool; a missing tile gives an empty array, not null.
            return Task.Run(() => LoadDbTile(quad, mapTypeId.ToString())?.Image ?? new byte[0]);
        }

        /// <summary>
        /// A tile with no opaque pixel stands for one the map has no data for.
        /// </summary>
        public bool IsMessageTile(SKBitmap bitmap)
        {
            // Stops at the first pixel with any opacity. A fully clear 256 by 256 tile takes
            // 65,536 reads, and a 0 by 0 bitmap counts as a message tile.
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    if (bitmap.GetPixel(x, y).Alpha != 0)
                        return false;
            return true;
        }

        public Task DeleteStoredTilesAsync()
        {
            // Clears the root store and those of direct subfolders only; deeper folders are not
            // searched.
            DeleteStoredTiles(Directory);
            if (System.IO.Directory.Exists(Directory))
                foreach (var folder in System.IO.Directory.GetDirectories(Directory))
                    DeleteStoredTiles(folder);
            return Task.CompletedTask;
        }

        public Task DeleteStoredTilesAsync(int mapTypeId)
        {
            DeleteStoredTiles(Path.Combine(Directory, mapTypeId.ToString()));
            return Task.CompletedTask;
        }

        private static void DeleteStoredTiles(string folder)
        {
            var fileName = Path.Combine(folder, StoredTiles + ".db3");
            // The connection is released first so no open handle holds the file; File.Delete does
            // nothing if the file is missing.
            FileAccessControl.ReleaseConnection(fileName);
            File.Delete(fileName);
        }

        private static DbTile ReadTile(string fileName, string quad)
        {
            if (!File.Exists(fileName))
                return null;

            // Uses a fresh read-only connection per call, closed on return. A missing table or row
            // gives null.
            using (var connection = new SQLiteConnection(fileName, SQLiteOpenFlags.ReadOnly))
                return LocalTileTable.TableExists(connection) ? connection.Find<DbTile>(quad) : null;
        }

        /// <summary>
        /// The tile stores on disk of that name, in the folders of every map type.
        /// </summary>
        private static IEnumerable<string> StorePaths(string quad)
        {
            // Only direct subfolders are searched, and only stores that exist are returned.
            if (!System.IO.Directory.Exists(Directory))
                return Enumerable.Empty<string>();

            return System.IO.Directory.GetDirectories(Directory)
                .Select(folder => Path.Combine(folder, quad + ".db3"))
                .Where(File.Exists);
        }

    }
}
