using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMN3.Map;
using omn3Functions.Shared.Map;
using SkiaSharp;
using TelreTra.DataObject;

namespace TelreTra.OGrids
{
    /// <summary>
    /// The area a map image shows, and the conversions between the image, the tiles and WGS84 on
    /// the web Mercator tiles of 256 pixels a side. A tile's key is its quadkey.
    /// </summary>
    public static class GridGraph
    {
        private const int TileSize = 256;

        /// <summary>
        /// WGS84 positions are taken from its origin and go no further than 180° from it.
        /// </summary>
        public const double wgs84OriginLatitude = 0;
        public const double wgs84OriginLongitude = 0;
        public const double wgs84Max = 180;

        /// <summary>
        /// The corners of the area to draw.
        /// </summary>
        public static Location topLeft { get; set; } = new Location(0, 0);
        public static Location bottomRight { get; set; } = new Location(0, 0);

        /// <summary>
        /// The level of detail of the screen coordinates worked out last, which tile keys are of.
        /// </summary>
        public static int Level { get; private set; }

        /// <summary>
        /// The rectangle of the area between the corners at the level, drawn at the dimensions or,
        /// without them, at the size of the point rectangle.
        /// </summary>
        public static Task<MapRect> GetScreenCoordinatesAsync(OPointRect? pointRect, Location topLeft, Location bottomRight,
            int mapTypeId, int level, bool drawUserData, double[] dimensions)
        {
            Level = level;
            var (left, top) = GoogleMaps.LatLonToPixel(topLeft.Latitude, topLeft.Longitude, level);
            var (right, bottom) = GoogleMaps.LatLonToPixel(bottomRight.Latitude, bottomRight.Longitude, level);
            var width = dimensions?[0] ?? pointRect.Value.Width;
            var height = dimensions?[1] ?? pointRect.Value.Height;

            var mapRect = new MapRect(level)
            {
                Real_TopLeft = Corner(left, top, topLeft, mapTypeId, level),
                Real_BottomRight = Corner(right, bottom, bottomRight, mapTypeId, level),
                XXPoint = new OPoint((float)(left / TileSize), (float)(top / TileSize), mapTypeId, level),
                Featured_Width = right - left,
                Featured_Height = bottom - top,
                Tile_Rec = (TileSize * width / (right - left), TileSize * height / (bottom - top)),
                OtherPoint = new OPoint((topLeft.Longitude + bottomRight.Longitude) / 2, (topLeft.Latitude + bottomRight.Latitude) / 2)
            };
            mapRect.TopLeftTile = new OPoint(mapRect.Real_TopLeft.X, mapRect.Real_TopLeft.Y, mapTypeId, level);
            mapRect.Featured_Left = left - mapRect.TopLeftTile.X * TileSize;
            mapRect.Featured_Top = top - mapRect.TopLeftTile.Y * TileSize;
            return Task.FromResult(mapRect);
        }

        private static OPoint Corner(double aPixelX, double aPixelY, Location aLocation, int aMapTypeId, int aLevel)
        {
            return new OPoint((float)Math.Floor(aPixelX / TileSize), (float)Math.Floor(aPixelY / TileSize), aMapTypeId, aLevel)
            {
                Latitude = aLocation.Latitude,
                Longitude = aLocation.Longitude
            };
        }

        /// <summary>
        /// The keys of the tiles the rectangle's area takes.
        /// </summary>
        public static Task<List<string>> CreateRequiredTilesAsync(MapRect mapRect)
        {
            var keys = new List<string>();
            for (var y = (int)mapRect.Real_TopLeft.Y; y <= (int)mapRect.Real_BottomRight.Y; y++)
                for (var x = (int)mapRect.Real_TopLeft.X; x <= (int)mapRect.Real_BottomRight.X; x++)
                    keys.Add(GoogleMaps.TileXYToQuadKey(x, y, mapRect.LevelOfDetail));
            return Task.FromResult(keys);
        }

        public static string AuraKeyToString(int x, int y)
        {
            return GoogleMaps.TileXYToQuadKey(x, y, Level);
        }

        /// <summary>
        /// Where a longitude and latitude fall on the rectangle's image, with their pixel on the
        /// whole map.
        /// </summary>
        public static Task<OPoint> LonLatToScreenAuraAsync(double longitude, double latitude, MapRect mapRect)
        {
            var (x, y) = GoogleMaps.LatLonToPixel(latitude, longitude, mapRect.LevelOfDetail);
            var (left, top) = GoogleMaps.LatLonToPixel(mapRect.Real_TopLeft.Latitude, mapRect.Real_TopLeft.Longitude, mapRect.LevelOfDetail);
            return Task.FromResult(new OPoint((x - left) * mapRect.Tile_Rec.width / TileSize, (y - top) * mapRect.Tile_Rec.height / TileSize)
            {
                Px = x,
                Py = y,
                Longitude = longitude,
                Latitude = latitude
            });
        }

        /// <summary>
        /// The longitude (X) and latitude (Y) of a point of the rectangle's image.
        /// </summary>
        public static Task<OPoint> ScreenToLonLatAsync(MapRect mapRect, SKPoint point)
        {
            var location = ScreenToWgs84(point.X, point.Y, mapRect);
            return Task.FromResult(new OPoint(location.Longitude, location.Latitude));
        }

        /// <summary>
        /// The WGS84 position of a point of the rectangle's image; every map type is on the same
        /// tiles.
        /// </summary>
        public static Task<Location> ScreenToAuraAsync(double x, double y, OMN3MapType mapType, MapRect mapRect, bool wgs84)
        {
            return Task.FromResult(ScreenToWgs84(x, y, mapRect));
        }

        /// <summary>
        /// The WGS84 position of a point of a drawing of the rectangle's image at another size.
        /// </summary>
        public static Task<Location> ScreenToAuraAsync(double x, double y, MapRect mapRect, SKRect drawRect, bool wgs84)
        {
            var imageWidth = mapRect.Featured_Width * mapRect.Tile_Rec.width / TileSize;
            var imageHeight = mapRect.Featured_Height * mapRect.Tile_Rec.height / TileSize;
            return Task.FromResult(ScreenToWgs84(x * imageWidth / drawRect.Width, y * imageHeight / drawRect.Height, mapRect));
        }

        private static Location ScreenToWgs84(double x, double y, MapRect mapRect)
        {
            var (left, top) = GoogleMaps.LatLonToPixel(mapRect.Real_TopLeft.Latitude, mapRect.Real_TopLeft.Longitude, mapRect.LevelOfDetail);
            var (latitude, longitude) = GoogleMaps.PixelToLatLon(left + x * TileSize / mapRect.Tile_Rec.width,
                top + y * TileSize / mapRect.Tile_Rec.height, mapRect.LevelOfDetail);
            return new Location(latitude, longitude);
        }

        public static Task<OTile> Wgs84ToTileAsync(double latitude, double longitude, OMN3MapType mapType, int level)
        {
            var (x, y) = GoogleMaps.LatLonToPixel(latitude, longitude, level);
            return Task.FromResult(new OTile((float)Math.Floor(x / TileSize), (float)Math.Floor(y / TileSize), mapType?.MapTypeId ?? 0, level));
        }

        /// <summary>
        /// The pixel of the tile's top left corner on the whole map.
        /// </summary>
        public static OPoint TileToAuraPixels(OTile tile)
        {
            return new OPoint { Px = tile.X * TileSize, Py = tile.Y * TileSize };
        }

        /// <summary>
        /// The WGS84 position of the tile's top left corner.
        /// </summary>
        public static wgs84Pt GetWgs84FromTile(OTile tile, OMN3MapType mapType)
        {
            var (latitude, longitude) = GoogleMaps.PixelToLatLon(tile.X * TileSize, tile.Y * TileSize, tile.LevelOfDetail);
            return new wgs84Pt(longitude * 1000000, latitude * 1000000);
        }
    }
}
