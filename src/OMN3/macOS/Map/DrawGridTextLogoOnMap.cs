/*
 * Draws an overlay on a finished map image with SkiaSharp. The overlay has contour lines with
 * their values, the sampled grid values with their pixel pairs, optional grid lines and aura
 * numbers, and the app logo at the top-left corner. DrawPointsAndGridTextAndLogo fits the map area
 * to the requested size and queries the grid from the database service. When grid lines are
 * wanted, it calls GetLinesAndPoints, which samples the drawing rectangle and labels each sample
 * through GetPointValueFromGps. GridLines joins labelled points that share a screen column or row,
 * and GetPointAuraIdFromGrid turns a screen point into the text drawn for a grid number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using OMN3.Map;
using TelreTra;
using TelreTra.Interfaces;
using TelreTra.Map;
using TelreTra.OGrids;
using SkiaSharp;

namespace OMN3.macOS.Map
{
    public static class DrawGridTextLogoOnMap
    {
        /// <summary>
        /// Every text size follows the width of gdaSKRect, so the overlay scales with the fitted
        /// size, not with the screen. Items are drawn in this order, each later one covering the
        /// earlier: contours, point labels, grid lines, aura numbers, logo. A non-null dimensions
        /// must hold at least a width and a height.
        /// </summary>
        public static async Task DrawPointsAndGridTextAndLogo(MapRect mapRect, double[] dimensions,
            bool gridNumbers, bool gridLines, SKCanvas canvas)
        {
            double scale;
            var w = mapRect.Featured_Width;
            var h = mapRect.Featured_Height;

            // When dimensions is null, w and h stay the featured size and scale is never read.
            if (dimensions != null)
            {
                // Fits the area inside the target while keeping its aspect. Example: target
                // 1000×500 and area 2000×800 on a screen wider than 2:1 give scale 0.5, h 400 and
                // w 1000.
                if (App.MapScreenDimensions.Width / App.MapScreenDimensions.Height > dimensions[0] / dimensions[1])
                {
                    scale = dimensions[0] / w;
                    h = h * scale;
                    w = dimensions[0];
                }
                else
                {
                    // In the other case the height is matched. The same numbers give scale 0.625,
                    // w 1250 and h 500.
                    scale = dimensions[1] / h;
                    w = w * scale;
                    h = dimensions[1];
                }
            }

            var textPaint = new SKPaint()
            {
                IsAntialias = true
            };

            var linePaint = new SKPaint
            {
                IsAntialias = true,
                StrokeWidth = 1f
            };

            var gdaSKRect = new SKRect(0, 0, (float) w, (float) h);
            var databaseService = App.Resolve<IDatabaseService>();

            //getting point values
            var pointValues = await databaseService.GetGrid(mapRect, gdaSKRect);

            //draw contour line
            foreach (var firstDegree in pointValues.tRes)
            foreach (var secondDegree in pointValues.tRes)
            {
                // Every ordered pair of points is tested, so the work grows with the square of the
                // count. A pair is joined only when the second value is exactly one more than the
                // first: 4 to 5 is joined, but 5 to 4 and 4 to 6 are not.
                if (secondDegree.Value - firstDegree.Value != 1)
                    continue;

                // The points are longitudes (X) and latitudes (Y); the label and the line go where
                // they fall on the image.
                var fromSKPoint = await GridGraph.LonLatToScreenAuraAsync(firstDegree.Longitude, firstDegree.Latitude, mapRect);
                var toSKPoint = await GridGraph.LonLatToScreenAuraAsync(secondDegree.Longitude, secondDegree.Latitude, mapRect);

                linePaint.TextSize = SkHelpers.SetTextSize(gdaSKRect.Width);
                canvas.DrawText(
                    $"{firstDegree.Value}",
                    fromSKPoint.X,
                    fromSKPoint.Y,
                    linePaint
                );

                linePaint.Color = SKColors.Red;
                canvas.DrawLine(
                    fromSKPoint.X,
                    fromSKPoint.Y,
                    toSKPoint.X,
                    toSKPoint.Y,
                    linePaint
                );
            }

            // grid points
            foreach (var item in pointValues.tPointsListX)
                if (item.Item2 != "H" && item.Item2 != "-9999")
                {
                    //draw value
                    textPaint.TextSize = SkHelpers.SetTextSize(gdaSKRect.Width);
                    // Strings "H" and "-9999" are skipped; these are the markers the helpers below
                    // give to points outside the coordinate limits. Each value gets its Px and Py
                    // pair 10 pixels lower, at a fifteenth of the text size.
                    canvas.DrawText(item.Item2, new SKPoint(item.Item1.X, item.Item1.Y), textPaint);

                    textPaint.TextSize = SkHelpers.SetTextSize(gdaSKRect.Width) / 15;
                    canvas.DrawText($"({item.Item1.Px}, {item.Item1.Py})",
                        new SKPoint(item.Item1.X, item.Item1.Y + 10), textPaint);
                }

            foreach (var item in pointValues.tPointsListY)
                if (item.Item2 != "H" && item.Item2 != "-9999")
                {
                    //draw value
                    textPaint.TextSize = SkHelpers.SetTextSize(gdaSKRect.Width);
                    canvas.DrawText(item.Item2, new SKPoint(item.Item1.X, item.Item1.Y), textPaint);

                    textPaint.TextSize = SkHelpers.SetTextSize(gdaSKRect.Width) / 15;
                    canvas.DrawText($"({item.Item1.Px}, {item.Item1.Py})",
                        new SKPoint(item.Item1.X, item.Item1.Y + 10), textPaint);
                }

            if (gridLines)
            {
                // gps grids lines
                var tPs = await GetLinesAndPoints(gdaSKRect, mapRect);
                // The lattice is rebuilt from the drawing rectangle, not taken from the database
                // result. X-list points are joined along shared screen columns and Y-list points
                // along shared rows. The row loop keeps whatever colour the paint holds.
                foreach (var tP in GridLines(tPs.tPointsListX, p => p.X))
                {
                    linePaint.Color = SKColors.Plum;
                    canvas.DrawLine(tP.Point1.X, tP.Point1.Y, tP.Point2.X, tP.Point2.Y, linePaint);
                }

                foreach (var tP in GridLines(tPs.tPointsListY, p => p.Y))
                    canvas.DrawLine(tP.Point1.X, tP.Point1.Y, tP.Point2.X, tP.Point2.Y, linePaint);
            }

            if (gridNumbers)
            {
                // aura numbers
                foreach (var point in pointValues.tPointsListX)
                    if (point.Item2 != "H" && point.Item2 != "-9999")
                    {
                        // Each number needs its own conversion and map-type lookup, so this is one
                        // async round trip per shown point.
                        var auraId = await GetPointAuraIdFromGrid(mapRect, gdaSKRect, point.Item1);
                        textPaint.TextSize = SkHelpers.SetTextSize(gdaSKRect.Width);
                        textPaint.Color = SKColor.FromHsv(0, 65, 75);
                        canvas.DrawText(auraId, point.Item1.X, point.Item1.Y - 20, textPaint);
                    }
            }

            //drawing app logo scaled to the image
            var imageBytes = await App.LogoImage.ReadFully();
            // An empty array skips decoding, and a failed decode also leaves logo null. In both
            // cases no logo is drawn.
            using (var logo = imageBytes.Length == 0 ? null : SKBitmap.Decode(imageBytes))
            {
                if (logo != null)
                {
                    var xRatio = gdaSKRect.Width / logo.Width;
                    var yRatio = gdaSKRect.Height / logo.Height;
                    // The smaller ratio keeps the logo undistorted. A 200×100 logo on 1000×400
                    // gets ratios 5 and 4, so it is drawn at 800×400.
                    var ratio = Math.Min(xRatio, yRatio);
                    canvas.DrawBitmap(logo, new SKRect(0, 0, logo.Width * ratio, logo.Height * ratio));
                }
            }
        }

        /// <summary>
        /// Samples the rectangle on a lattice of about 50 steps per side and wraps each sample's
        /// longitude. Samples inside the map area are kept as screen points with a label. Sampling
        /// and filtering run twice, once for tPointsListX and once for tPointsListY.
        /// </summary>
        internal static async Task<GridData> GetLinesAndPoints(SKRect drawSKRect, MapRect mapRect)
        {
            var res = new GridData
            {
                tPointsListX = new List<Tuple<OPoint, string>>(),
                tPointsListY = new List<Tuple<OPoint, string>>(),
                tRes = new List<OPoint>()
            };

            // The loops truncate to int after each add. A step of 20 gives 0, 20 and so on up to
            // 980, while a step of 20.5 gives 0, 20, 40, 60.
            var diffX = drawSKRect.Width / 50;
            var diffY = drawSKRect.Height / 50;
            var mapTypeService = App.Resolve<IMapTypeService>();
            var tmpPoint =
                new OPoint((long) mapRect.TopLeftTile.X, (long) mapRect.TopLeftTile.Y, mapRect.LevelOfDetail);
            var mapType = await mapTypeService.GetAtPointAsync(tmpPoint, false);
            var mapTopLeft = mapRect.Real_TopLeft;
            var mapBottomRight = mapRect.Real_BottomRight;

            // Longitudes above 180 are wrapped, so 190 becomes −170, keeping the bounds in the
            // same range as the wrapped samples.
            if (mapTopLeft.Longitude > 180)
                mapTopLeft.Longitude -= 360;

            if (mapBottomRight.Longitude > 180)
                mapBottomRight.Longitude -= 360;

            for (var x1 = 0; x1 < drawSKRect.Width; x1 = (int) (x1 + diffX))
                for (var y1 = 0; y1 < drawSKRect.Height; y1 = (int) (y1 + diffY))
                {
                    var result = await GridGraph.ScreenToAuraAsync(x1, y1, mapType, mapRect, true);

                    if (result.Longitude > 180)
                        result.Longitude -= 360;

                    res.tRes.Add(new OPoint(result.Longitude, result.Latitude));
                }

            // Keeps samples between the two corners, with latitude falling from top to bottom and
            // longitude rising from left to right.
            foreach (var point in res.tRes)
                if (point.Latitude <= mapTopLeft.Latitude && point.Latitude >= mapBottomRight.Latitude
                                                  && point.Longitude >= mapTopLeft.Longitude && point.Longitude <= mapBottomRight.Longitude)
                {
                    // Samples on or past ±180 longitude or ±85 latitude get "-9999" and are not
                    // looked up. In both branches, only points with positive screen X and Y are
                    // kept.
                    if (point.Longitude <= -180 || point.Longitude >= 180 ||
                        point.Latitude <= -85 || point.Latitude >= 85)
                    {
                        var screenPoint =
                            await GridGraph.LonLatToScreenAuraAsync(point.Longitude, point.Latitude, mapRect);
                        if (screenPoint.X > 0 && screenPoint.Y > 0)
                            res.tPointsListX.Add(new Tuple<OPoint, string>(
                                screenPoint,
                                "-9999"));
                    }
                    else
                    {
                        var screenPoint =
                            await GridGraph.LonLatToScreenAuraAsync(point.Longitude, point.Latitude, mapRect);
                        if (screenPoint.X > 0 && screenPoint.Y > 0)
                            res.tPointsListX.Add(
                                new Tuple<OPoint, string>(
                                    screenPoint,
                                    await GetPointValueFromGps(point.Longitude, point.Latitude)));
                    }
                }

            // This pass appends to the same tRes, so the filter below walks the samples of both
            // passes.
            for (var x1 = 0; x1 < drawSKRect.Width; x1 = (int) (x1 + diffX))
                for (var y1 = 0; y1 < drawSKRect.Height; y1 = (int) (y1 + diffY))
                {
                    var result = await GridGraph.ScreenToAuraAsync(x1, y1, mapType, mapRect, true);

                    if (result.Longitude > 180)
                        result.Longitude -= 360;

                    res.tRes.Add(new OPoint(result.Longitude, result.Latitude));
                }

            foreach (var point in res.tRes)
                if (point.Latitude <= mapTopLeft.Latitude && point.Latitude >= mapBottomRight.Latitude
                                                  && point.Longitude >= mapTopLeft.Longitude && point.Longitude <= mapBottomRight.Longitude)
                {
                    if (point.Longitude <= -180 || point.Longitude >= 180 ||
                        point.Latitude <= -85 || point.Latitude >= 85)
                    {
                        var screenPoint =
                            await GridGraph.LonLatToScreenAuraAsync(point.Longitude, point.Latitude, mapRect);
                        if (screenPoint.X > 0 && screenPoint.Y > 0)
                            res.tPointsListY.Add(new Tuple<OPoint, string>(
                                screenPoint,
                                "-9999"));
                    }
                    else
                    {
                        var screenPoint =
                            await GridGraph.LonLatToScreenAuraAsync(point.Longitude, point.Latitude, mapRect);
                        if (screenPoint.X > 0 && screenPoint.Y > 0)
                            res.tPointsListY.Add(new Tuple<OPoint, string>(
                                screenPoint,
                                await GetPointValueFromGps(point.Longitude, point.Latitude)));
                    }
                }

            return res;
        }

        /// <summary>
        /// The lines between the points one after another that are on one line of the screen, the
        /// same X or Y as the key gives.
        /// </summary>
        static IEnumerable<(OPoint Point1, OPoint Point2)> GridLines(List<Tuple<OPoint, string>> points, Func<OPoint, float> key)
        {
            // Groups by the key truncated to int and joins neighbours in list order. Points at X
            // 10.2, 10.7 and 12.0 make groups 10 and 12, with one line between the first two.
            return points.GroupBy(p => (int)key(p.Item1))
                .SelectMany(g => g.Zip(g.Skip(1), (a, b) => (a.Item1, b.Item1)));
        }

        /// <summary>
        /// x is passed as longitude and y as latitude. A null datum gives an empty string, and a
        /// datum outside ±180 or ±90 gives "H". Values above 10 are truncated to an integer, so
        /// 12.9 gives "12". Other values keep two decimals by truncation, so 3.14159 gives 3.14 and
        /// −2.567 gives −2.56.
        /// </summary>
        static async Task<string> GetPointValueFromGps(double x, double y)
        {
            var res = "";
            var result = await GpsManager.GetGpDatumAsync(x, y);
            if (result != null)
            {
                if (result.point.X <= -180 || result.point.X >= 180)
                    return "H";
                if (result.point.Y <= -90 || result.point.Y >= 90)
                    return "H";

                // double digit doubles
                if (result.value > 10)
                    res = $"{(int) result.value}";
                else
                    res = $"{(int) (result.value * 100) / (float) 100}";
            }

            return res;
        }

        /// <summary>
        /// Converts the screen point back within drawRect and returns "HHHHH" outside ±180
        /// longitude or ±85 latitude. Otherwise the point's tile gives a pixel pair, returned
        /// joined with no separator: Px 12 and Py 345 give "12345".
        /// </summary>
        static async Task<string> GetPointAuraIdFromGrid(MapRect mapRect, SKRect drawRect, OPoint point)
        {
            var res = new OPoint();
            var wgsPoint = await GridGraph.ScreenToAuraAsync(point.X, point.Y, mapRect, drawRect, true);
            var mapTypeService = App.Resolve<IMapTypeService>();
            var tmpPoint = new OPoint((long) mapRect.TopLeftTile.X, (long) mapRect.TopLeftTile.Y, mapRect.LevelOfDetail);
            var mapType = await mapTypeService.GetAtPointAsync(tmpPoint, false);
            if (wgsPoint.Longitude <= -180 || wgsPoint.Longitude >= 180 ||
                wgsPoint.Latitude <= -85 || wgsPoint.Latitude >= 85)
                return "HHHHH";

            var tile = await GridGraph.Wgs84ToTileAsync(wgsPoint.Latitude, wgsPoint.Longitude, mapType, mapRect.LevelOfDetail);
            res = GridGraph.TileToAuraPixels(tile);
            return $"{res.Px}{res.Py}";
        }
    }

    /// <summary>
    /// Carries the output of GetLinesAndPoints: labelled screen points for each pass and the raw
    /// longitude and latitude samples.
    /// </summary>
    public class GridData
    {
        public List<Tuple<OPoint, string>> tPointsListX;
        public List<Tuple<OPoint, string>> tPointsListY;
        public List<OPoint> tRes;
    }
}
