using Nito.AsyncEx;
using OMN3.Map;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN3.macOS.Map;
using System.Threading.Tasks;
using System.Collections.Generic;
using TelreTra.DataObject;
using TelreTra.OGrids;

namespace TelreTra.Interfaces
{
    public interface IMapTypeService
    {
        void Init();

        void Reset();
        /// <summary>
        /// The ids are built once, on first await, and every later caller shares that result.
        /// </summary>
        AsyncLazy<List<int>> MapTypeIds { get; }

        Task<int> MaxZoomAsync(int mapTypeId);
        Task<GPDatum> GPDatumAsync(int mapTypeId);
        Task<int> TilesYAsync(int mapTypeId);
        Task<float> MetresYAsync(int mapTypeId);
        Task<bool> ReverseYAxisAsync(int mapTypeId);
        Task<float> MetresPerPixel(int mapTypeId);
        /// <summary>
        /// Metres covered by one tile side at the given level of detail for this map type.
        /// </summary>
        Task<float> MetresPerTileAsync(int mapTypeId, int levelOfDetail);
        Task<string> FullNameAsync(int mapTypeId);
        /// <summary>
        /// Reverse lookup of FullNameAsync, going from the full name back to the id.
        /// </summary>
        Task<int> GetMapTypeIdAsync(string fullName);
        Task<int> MapTypeCountryId(int mapTypeId);
        Task<float> ScaleAsync(int mapTypeId);

        Task<int> CartographerAsync(int mapTypeId);

        /// <summary>
        /// Coverage outlines for the map type as WGS84 polygons.
        /// </summary>
        Task<List<wgs84Polygon>> Polygons(int mapTypeId);

        Task<Coverage> Coverage(int mapTypeId);

        Task<string> Files1Async(int mapTypeId);
        Task<string> Files2Async(int mapTypeId);

        Task<string> Tiles1Async(int mapTypeId);
        Task<string> Tiles2Async(int mapTypeId);

        Task<int> MaxProcessedAsync(int mapTypeId);

        Task<string> ShortNameAsync(int mapTypeId);

        Task<OMN3MapType> GetMapTypeAsync(int mapTypeId);
        OMN3MapType GetMapType(int mapTypeId);

        /// <summary>
        /// The map type whose coverage holds the point, a tile at its level of detail; with refresh,
        /// the map types are read afresh from the database first.
        /// </summary>
        Task<OMN3MapType> GetAtPointAsync(OPoint point, bool refresh);

        /// <summary>
        /// The level of detail that many levels above the map type's deepest, and no shallower than
        /// its shallowest.
        /// </summary>
        int GetLayer(int mapTypeId, int levelsAboveMax);

        /// <summary>
        /// 0 when the map type has no data at the quadkey's tile.
        /// </summary>
        int Coverage(string quadkey, int mapTypeId);

        /// <summary>
        /// How far, in pixels at the quadkey's level, the tile's place in the datum lies from its
        /// place in WGS84.
        /// </summary>
        (double X, double Y) ConvertToDatum(GPDatum datum, string quadkey);

        #region Messages

        /// <summary>
        /// Queues a message, such as "getTile", for the tile cache.
        /// </summary>
        void SendMessage(ProjectMessage message);

        /// <summary>
        /// The queued messages that are not served yet.
        /// </summary>
        List<ProjectMessage> ProjectMessages();

        /// <summary>
        /// The cache-tile messages that a "getTile" message asks for.
        /// </summary>
        Task<List<ProjectMessage>> CacheTileMessagesAsync(ProjectMessage message);

        #endregion
    }
}
