using System.Collections.Generic;
using System.Threading.Tasks;
using omn3Functions.Shared.Map;
using TelreTra.Interfaces;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Finds the map types that have data at a position, from the installed map types.
    /// </summary>
    public static class MapService
    {
        private static readonly Dictionary<string, float> _scales = new Dictionary<string, float>();

        private static IMapTypeService MapTypes => App.Resolve<IMapTypeService>();

        /// <summary>
        /// The centre of the named map type's coverage.
        /// </summary>
        public static async Task<GridReference> GetGPGrid_WGS84_CenterLocation(string aMapName)
        {
            int mapTypeId = await MapTypes.GetMapTypeIdAsync(aMapName);
            var centre = (await MapTypes.Coverage(mapTypeId)).Centre;
            return new GridReference(centre.lat, centre.lon);
        }

        /// <summary>
        /// The grid of the first map type with data at the cell's centre, at that many levels above
        /// its deepest level of detail; null when none has data there.
        /// </summary>
        public static async Task<MapGrid> GetGrid(GridCell aCell, int aLevel)
        {
            foreach (int mapTypeId in await MapTypes.MapTypeIds)
            {
                int levelOfDetail = MapTypes.GetLayer(mapTypeId, aLevel);
                string quadKey = QuadKey(aCell.CenterLocation, levelOfDetail);
                if (MapTypes.Coverage(quadKey, mapTypeId) != 0)
                    return new MapGrid { MapTypeId = mapTypeId, MapName = await MapTypes.FullNameAsync(mapTypeId), LevelOfDetail = levelOfDetail, QuadKey = quadKey };
            }
            return null;
        }

        /// <summary>
        /// The map type's coverage value at the grid's tile.
        /// </summary>
        public static Task<double> GetMapStat(MapGrid aGrid)
        {
            return Task.FromResult((double)MapTypes.Coverage(aGrid.QuadKey, aGrid.MapTypeId));
        }

        /// <summary>
        /// The names of the map types with data at the cell's centre.
        /// </summary>
        public static async Task<List<string>> GetRelatedMaps(GridCell aCell)
        {
            var names = new List<string>();
            foreach (int mapTypeId in await MapTypes.MapTypeIds)
            {
                if (MapTypes.Coverage(QuadKey(aCell.CenterLocation, MapTypes.GetLayer(mapTypeId, 0)), mapTypeId) != 0)
                {
                    string name = await MapTypes.FullNameAsync(mapTypeId);
                    _scales[name] = await MapTypes.ScaleAsync(mapTypeId);
                    names.Add(name);
                }
            }
            return names;
        }

        /// <summary>
        /// The scale of a map type that GetRelatedMaps found; unknown ones come last.
        /// </summary>
        public static float ScaleOf(string aMapName)
        {
            return _scales.TryGetValue(aMapName, out float scale) ? scale : float.MaxValue;
        }

        private static string QuadKey(GridReference aPosition, int aLevelOfDetail)
        {
            var (x, y) = GoogleMaps.LatLonToPixel(aPosition.latitude_L, aPosition.longitude_L, aLevelOfDetail);
            return GoogleMaps.TileXYToQuadKey((int)(x / 256), (int)(y / 256), aLevelOfDetail);
        }
    }
}
