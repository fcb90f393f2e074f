using System;

namespace omn3Functions.Shared.Map
{
    /// <summary>
    /// The web Mercator tile system of the map: 256-pixel tiles, 2^level tiles a side.
    /// </summary>
    public static class GoogleMaps
    {
        private const double MaxLatitude = 85.05112878;

        private static double MapSize(int aLevelOfDetail) => 256.0 * Math.Pow(2, aLevelOfDetail);

        /// <summary>
        /// The pixel of a latitude and longitude at a level of detail.
        /// </summary>
        public static (double X, double Y) LatLonToPixel(double aLatitude, double aLongitude, int aLevelOfDetail)
        {
            double latitude = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, aLatitude));
            double sinLatitude = Math.Sin(latitude * Math.PI / 180);
            double size = MapSize(aLevelOfDetail);
            double x = (aLongitude + 180) / 360 * size;
            double y = (0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI)) * size;
            return (x, y);
        }

        /// <summary>
        /// The latitude and longitude of a pixel at a level of detail.
        /// </summary>
        public static (double Latitude, double Longitude) PixelToLatLon(double aX, double aY, int aLevelOfDetail)
        {
            double size = MapSize(aLevelOfDetail);
            double longitude = aX / size * 360 - 180;
            double latitude = 90 - 360 * Math.Atan(Math.Exp((aY / size - 0.5) * 2 * Math.PI)) / Math.PI;
            return (latitude, longitude);
        }

        /// <summary>
        /// The column and row of a quadkey's tile at its level, which is the quadkey's length.
        /// </summary>
        public static (int X, int Y) QuadKeyToTileXY(string aQuadKey)
        {
            int x = 0, y = 0;
            for (int i = 0; i < aQuadKey.Length; i++)
            {
                int digit = aQuadKey[i] - '0';
                if (digit < 0 || digit > 3)
                    throw new ArgumentException($"'{aQuadKey}' is not a quadkey", nameof(aQuadKey));
                int mask = 1 << (aQuadKey.Length - 1 - i);
                if ((digit & 1) != 0)
                    x |= mask;
                if ((digit & 2) != 0)
                    y |= mask;
            }
            return (x, y);
        }

        /// <summary>
        /// The top left pixel of a quadkey's tile at its level.
        /// </summary>
        public static (double X, double Y) GetPixelCoordinatesFromQuadkey(string aQuadKey)
        {
            var tile = QuadKeyToTileXY(aQuadKey);
            return (tile.X * 256.0, tile.Y * 256.0);
        }

        /// <summary>
        /// The quadkey of a tile's column and row at a level.
        /// </summary>
        public static string TileXYToQuadKey(int aX, int aY, int aLevelOfDetail)
        {
            var quad = new System.Text.StringBuilder();
            for (int i = aLevelOfDetail; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                quad.Append((char)('0' + ((aX & mask) != 0 ? 1 : 0) + ((aY & mask) != 0 ? 2 : 0)));
            }
            return quad.ToString();
        }
    }
}
