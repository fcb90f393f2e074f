using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace TelreTra.Interfaces
{
    /// <summary>
    /// Raised with the quad key of a tile that finished downloading.
    /// </summary>
    public delegate void TileDownloaded(string quad);
    public delegate void TileLoaded();


    /// <summary>
    /// A service which loads tiles from local storage and downloads
    /// tiles from the Internet in a way so that time taken in
    /// obtaining tiles is minimized.
    /// </summary>
    public interface ITileCacheService
    {
        event TileLoaded TileLoaded;

        event TileDownloaded tileDownloaded;

        /// <summary>
        /// Yields tiles as each one becomes ready, so callers can draw before the whole batch is
        /// done.
        /// </summary>
        IAsyncEnumerable<CacheTile> SubmitQuads(List<string> quads, int mapTypeId);

        /// <summary>
        /// The tiles of the quads at a level for a map type, as SubmitQuads yields them; with
        /// cachedOnly, only those already loaded.
        /// </summary>
        IAsyncEnumerable<CacheTile> GetTilesAsync(int mapTypeId, List<string> quads, int level, bool cachedOnly);

        /// <summary>
        /// The deepest level of detail of the map type.
        /// </summary>
        int GetLod(int mapTypeId);

        void CheckCache(List<string> quads);

        void Cancel();

        void InternetOn();

        void EmptyCache();

        /// <summary>
        /// Clears only the tiles of the given map type, unlike the overload without a parameter.
        /// </summary>
        void EmptyCache(int mapTypeId);

        Task LoadCoverage();
    }

}
