using Nito.AsyncEx;
using OMN3.Map;
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN3.macOS.Map;
using System.Threading.Tasks;
using System.Collections.Generic;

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
    }
}
