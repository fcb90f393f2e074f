using System.Threading.Tasks;
using OMN3.Map;
using OMN3.Services;
using OMN3.Util;
using SkiaSharp;
using TelreTra.Map.Tiles;

namespace OMN3.macOS.Map
{
    public static partial class DrawUserData
    {
        /// <summary>
        /// Marks the GPS position, while the GPS is on, with a dot in a ring of the GPS marker's
        /// colours, the ring's radius its size (12 when none is set).
        /// </summary>
        public static async Task DrawGPSPosition(SKCanvas canvas, MapRect mapRect)
        {
            var position = App.Resolve<MapGeoStore>().Position;
            if (position == null)
                return;
            SKPoint pt = await SKMapTiles.FromLatLong_Web(mapRect, position.Latitude, position.Longitude);
            float radius = StaticSettings.GpsIconSize > 0 ? StaticSettings.GpsIconSize : 12;
            using (var paint = new SKPaint { IsAntialias = true, Color = StaticSettings.GpsIconCSkColor })
            {
                canvas.DrawCircle(pt, radius * 2 / 3, paint);
                paint.Color = StaticSettings.GpsIconRSkColor;
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = radius / 3;
                canvas.DrawCircle(pt, radius * 5 / 6, paint);
            }
        }
    }
}
