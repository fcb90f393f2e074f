using System;
using OMN3.Map;
using omn3Functions.Shared.Map;
using TelreTra.DataObject;

namespace TelreTra.OGrids.Graph
{
    /// <summary>
    /// WGS84 areas on the web Mercator tiles, at the map type's deepest level of detail.
    /// </summary>
    public static class MercatorProjection
    {
        private const int TileSize = 256;

        /// <summary>
        /// The tiles the area takes.
        /// </summary>
        public static OTileRect FromWGS84ToTile(wgs84Rect rect, OMN3MapType mapType)
        {
            var level = mapType?.MaxLevelOfDetail ?? 0;
            var (left, bottom) = GoogleMaps.LatLonToPixel(rect.BL.lat, rect.BL.lon, level);
            var (right, top) = GoogleMaps.LatLonToPixel(rect.TR.lat, rect.TR.lon, level);
            return new OTileRect((float)Math.Floor(left / TileSize), (float)Math.Floor(top / TileSize),
                (float)Math.Floor(right / TileSize), (float)Math.Floor(bottom / TileSize), mapType?.MapTypeId ?? 0, level);
        }

        /// <summary>
        /// The pixels the tiles take, from the top left of the first to the bottom right of the
        /// last.
        /// </summary>
        public static OPointRect FromTileToXY(OTileRect tiles)
        {
            var topLeft = tiles.TopLeftTile;
            var bottomRight = tiles.BottomRightTile;
            return new OPointRect(topLeft.X * TileSize, topLeft.Y * TileSize, (bottomRight.X + 1) * TileSize,
                (bottomRight.Y + 1) * TileSize, tiles.MapTypeId, tiles.LevelOfDetail);
        }
    }
}
