/*
 * Draws outlines on a SkiaSharp canvas from map coordinates. DrawWgs84 turns a rectangle into a
 * four-corner polygon, and DrawPolyOnMap walks that polygon's points through DrawLineOnMap.
 * DrawLineOnMap converts both ends to screen points and draws one stroke. The second DrawLineOnMap
 * overload outlines a rectangle directly from its corner points.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMN3.Map;
using TelreTra.Map;
using TelreTra.OGrids;
using SkiaSharp;

namespace OMN3.macOS.Map
{
    public static partial class DrawObjectOnMap
    {
        /// <summary>
        /// Each coordinate is multiplied by 1,000,000 first. The corners go around the rectangle in
        /// order, and the polygon is drawn black with width 8.
        /// </summary>
        public static async Task DrawWgs84(wgs84Rect rect, MapRect mapRect, SKCanvas canvas)
        {
            var poly = new wgs84Polygon
            {
                Points = new List<wgs84Pt>
                {
                    new wgs84Pt(rect.BL.lon * 1000000, rect.TR.lat * 1000000),
                    new wgs84Pt(rect.TR.lon * 1000000, rect.TR.lat * 1000000),
                    new wgs84Pt(rect.TR.lon * 1000000, rect.BL.lat * 1000000),
                    new wgs84Pt(rect.BL.lon * 1000000, rect.BL.lat * 1000000)
                }
            };

            await DrawPolyOnMap(poly, canvas, mapRect, 8, new SKColor(0, 0, 0));
        }

        /// <summary>
        /// Draws a line from each point to the next, then a closing line from the last point back
        /// to the first. A single point gives a zero-length line. An empty list makes First() throw
        /// InvalidOperationException.
        /// </summary>
        public static async Task DrawPolyOnMap(wgs84Polygon poly, SKCanvas canvas, MapRect mapRect, int width,
            SKColor colour)
        {
            var wgs84Pt1 = new wgs84Pt();

            var cnt = 0;
            foreach (var wgs84Pt in poly.Points)
            {
                cnt++;
                if (cnt != 1)
                    await DrawLineOnMap(wgs84Pt1, wgs84Pt, canvas, mapRect, width, colour);
                wgs84Pt1 = wgs84Pt;
            }

            await DrawLineOnMap(wgs84Pt1, poly.Points.First(), canvas, mapRect, width, colour);
        }

        public static async Task DrawLineOnMap(wgs84Pt pt1, wgs84Pt pt2, SKCanvas canvas, MapRect mapRect,
            int width,
            SKColor colour)
        {
            var pt1x = await ConvertToSkPointAsync(pt1.lon, pt1.lat, mapRect);
            var pt2x = await ConvertToSkPointAsync(pt2.lon, pt2.lat, mapRect);

            var linePaint = new SKPaint
            {
                IsAntialias = true,
                Color = colour,
                StrokeWidth = width
            };

            canvas.DrawLine(pt1x.X, pt1x.Y, pt2x.X, pt2x.Y, linePaint);
        }

        /// <summary>
        /// West corners take Point1's longitude and east corners take Point2's. Point3 and Point4
        /// supply only latitudes, so the outline is always axis-aligned.
        /// </summary>
        public static async Task DrawLineOnMap(OPointRect rectangle, SKColor colour, int width, SKCanvas canvas,
            MapRect mapRect)
        {
            var nw = await ConvertToSkPointAsync(rectangle.Point1.Longitude, rectangle.Point1.Latitude, mapRect);
            var ne = await ConvertToSkPointAsync(rectangle.Point2.Longitude, rectangle.Point2.Latitude, mapRect);
            var se = await ConvertToSkPointAsync(rectangle.Point2.Longitude, rectangle.Point3.Latitude, mapRect);
            var sw = await ConvertToSkPointAsync(rectangle.Point1.Longitude, rectangle.Point4.Latitude, mapRect);

            var linePaint = new SKPaint
            {
                IsAntialias = true,
                Color = colour,
                StrokeWidth = width
            };

            canvas.DrawLine(nw.X, nw.Y, ne.X, ne.Y, linePaint);
            canvas.DrawLine(ne.X, ne.Y, se.X, se.Y, linePaint);
            canvas.DrawLine(se.X, se.Y, sw.X, sw.Y, linePaint);
            canvas.DrawLine(sw.X, sw.Y, nw.X, nw.Y, linePaint);
        }
    }
}
