using System.Threading.Tasks;
using OMN3.Map;
using TelreTra.OGrids;
using SkiaSharp;

namespace OMN3.macOS.Map
{
    public static partial class DrawObjectOnMap
    {
        /// <summary>
        /// Where a longitude and latitude fall on the map image.
        /// </summary>
        static async Task<SKPoint> ConvertToSkPointAsync(double longitude, double latitude, MapRect mapRect)
        {
            var point = await GridGraph.LonLatToScreenAuraAsync(longitude, latitude, mapRect);
            return new SKPoint(point.X, point.Y);
        }
    }
}
