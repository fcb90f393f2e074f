using System.Threading.Tasks;
using OMN3.Map;
using SkiaSharp;

namespace TelreTra.Map.Tiles
{
    /// <summary>
    /// Places on the map's tiles as screen pixels.
    /// </summary>
    public static class SKMapTiles
    {
        /// <summary>
        /// How much larger than its size in points text is drawn on the map.
        /// </summary>
        public static float OMapFontSizeScale()
        {
            return 1.0f;
        }

        /// <summary>
        /// The screen pixel of a latitude and longitude: its web-mercator pixel at the map's level of
        /// detail, from the map's top left, at the map's zoom.
        /// </summary>
        public static Task<SKPoint> FromLatLong_Web(MapRect aMapRect, double aLatitude, double aLongitude)
        {
            var (x, y) = aMapRect.ToMapPoint(aLatitude, aLongitude);
            return Task.FromResult(new SKPoint(
                (float)((x - aMapRect.Map.TL.X) * aMapRect.ZoomPixelsPerPoint),
                (float)((y - aMapRect.Map.TL.Y) * aMapRect.ZoomPixelsPerPoint)));
        }
    }
}
