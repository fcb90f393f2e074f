using TelreTra.DataObject;
using OMN3.macOS.Map;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TelreTra.Interfaces
{
    public interface ITileIOService
    {
        void SetDirectory(string dir);
        /// <summary>
        /// Tiles are addressed by quad key strings throughout this service.
        /// </summary>
        SKBitmap LoadSkBitmap(string quad);

        SKImage LoadSkImage(string quad);

        DbTile LoadDbTile(string quad, string folder = "");

        /// <summary>
        /// The result is a byte array, so callers get bytes back from the save.
        /// </summary>
        Task<byte[]> SaveS3Tile(string quad, byte[] s3tile);

        /// <summary>
        /// The folder defaults to "str" here, while LoadDbTile defaults to an empty folder. Take
        /// care when pairing the two.
        /// </summary>
        Task SaveDbTile(string quad, byte[] bytes, UInt16 version, UInt16 processed, string folder = "str");

        SKImage BytesToSkImage(byte[] bytes);

        SKBitmap BytesToSkBitmap(byte[] bytes);
        Task<List<string>> FilesToRemove(Coverage coverage, string mapId, int mapTypeId, CancellationToken token);

        /// <summary>
        /// Reports progress through fileDownloadProgress and stops when cancellationToken fires.
        /// </summary>
        Task DownloadDb3Async(string fileName, int mapTypeId, FileDownloadProgress fileDownloadProgress, string fileExtension, CancellationToken cancellationToken);

        Task<bool> HeightTileExists(int mapTypeId, int x, int y);

        Task<int> MaxVersion(string fileName);

        /// <summary>
        /// By default the level one below max zoom is taken into account, and
        /// ignoreMaxZoomLevelMinusOne skips it.
        /// </summary>
        Task<List<string>> FileNames(Coverage coverage, int mapTypeId, CancellationToken token, bool ignoreMaxZoomLevelMinusOne = false);

        Task UpdateMapIndexIfRequiredAsync(int mapTypeId, CancellationToken cancellationToken = new());

        /// <summary>
        /// Nullable result, so there is a third outcome beside exists and absent.
        /// </summary>
        Task<bool?> FileExists(string fileName, int mapTypeId);

        bool Db3ExistsOnDisk(string quad);
        void UnLoadMapIndex();

        /// <summary>
        /// Compare RemoveFiles. The two take the same arguments.
        /// </summary>
        void RemoveAllFiles(int mapTypeId, string fileName);

        void RemoveFiles(int mapTypeId, string fileName);

        /// <summary>
        /// The stored image of a tile of the map type, or no bytes when no tile store holds it.
        /// </summary>
        Task<byte[]> LoadFileAsync(string quad, int mapTypeId);

        /// <summary>
        /// Whether the image is a placeholder that stands for a missing tile.
        /// </summary>
        bool IsMessageTile(SKBitmap bitmap);

        /// <summary>
        /// Deletes the tiles that were fetched one by one and stored, of every map type or of one.
        /// </summary>
        Task DeleteStoredTilesAsync();
        Task DeleteStoredTilesAsync(int mapTypeId);
    }
}
