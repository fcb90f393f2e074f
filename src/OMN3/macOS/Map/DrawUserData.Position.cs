using System.Threading.Tasks;
using OMN3.Map;
using OMN3.Services;
using SkiaSharp;
using TelreTra.Map.Tiles;

namespace OMN3.macOS.Map
{
    public static partial class DrawUserData
    {
        /// <summary>
        /// Marks the GPS position, while the GPS is on, with a blue dot in a white ring.
        /// </summary>
        public static async Task DrawGPSPosition(SKCanvas canvas, MapRect mapRect)
        {
            var position = App.Resolve<MapGeoStore>().Position;
            if (position == null)
                return;
            SKPoint pt = await SKMapTiles.FromLatLong_Web(mapRect, position.Latitude, position.Longitude);
            using (var paint = new SKPaint { IsAntialias = true, Color = SKColors.White })
            {
                canvas.DrawCircle(pt, 12, paint);
                paint.Color = SKColors.RoyalBlue;
                canvas.DrawCircle(pt, 8, paint);
            }
        }
    }
}
