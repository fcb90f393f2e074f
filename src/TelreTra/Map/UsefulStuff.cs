using System.Threading.Tasks;
using OMN3.Map;
using SkiaSharp;

namespace TelreTra.Map
{
    /// <summary>
    /// Drawing helpers for the map.
    /// </summary>
    public static class UsefulStuff
    {
        public static Task<SKImage> BitMapToSKImage(SKBitmap aBitmap)
        {
            return Task.FromResult(SKImage.FromBitmap(aBitmap));
        }

        /// <summary>
        /// Draws the leg between two screen points in the colour, its width in tenths of a pixel
        /// scaled by the map's zoom.
        /// </summary>
        public static Task DrawArc(SKCanvas aCanvas, SKPoint aFrom, SKPoint aTo, int aWidth, MapRect aMapRect, SKColor aColour)
        {
            using (var paint = new SKPaint { Color = aColour, IsStroke = true, IsAntialias = true, StrokeCap = SKStrokeCap.Round, StrokeWidth = (float)(aWidth / 10.0 * aMapRect.ZoomPixelsPerPoint) })
            {
                aCanvas.DrawLine(aFrom, aTo, paint);
            }
            return Task.CompletedTask;
        }
    }
}
