/*
 * Paints user GPX data onto a SkiaSharp canvas for the map view. DrawGPXData runs one call at a
 * time behind a semaphore and walks every visible GPX. Files in the live-marker folder draw one
 * marker icon per waypoint, while other files draw their routes and tracks as arcs between
 * consecutive projected points and, when markers are on, their waypoints as icons or red cross
 * marks, with a gold handle for selected ones. DrawPointHighlight rings the points that
 * AboveWaypoint collected in R.aTrackMarker, and DrawCoverage outlines installed and selected map
 * coverage. Positions go through SKMapTiles.FromLatLong_Web, and waypoints and highlight points
 * are drawn only within one display width or height either side of mapRect.Moving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ALVATIA.Map;
using TelreTra;
using TelreTra.OGrids;
using OMN2Core;
using TelreTra.Map;
using TelreTra.Map.Tiles;
using SkiaSharp;
using OMN3.Map;
using OMN3.Resources;

namespace OMN3.macOS.Map
{
    public static partial class DrawUserData
    {
        /// <summary>
        /// Size last applied to _skPaint; it starts at 0, so the first HighlightPoint call sets
        /// typeface and size unless the clamped size is also 0.
        /// </summary>
        private static int _fontSize = 0;
        private static string _fontName;
        /// <summary>
        /// One paint shared by every HighlightPoint call; that method changes its typeface, size,
        /// fill mode and colour, and leaves it in fill mode.
        /// </summary>
        private static readonly SKPaint _skPaint = new SKPaint()
        {
            Typeface = SKTypeface.FromFamilyName("Sans"),
            TextSize = 42.0f
        };

        #region Waypoints

        /// <summary>
        /// Marks a point with a yellow cross, labels it to the right in white text outlined in
        /// pink, then circles it in pink.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HighlightPoint(SKCanvas canvas, MapRect mapRect, Waypoint wp, SKPoint tP1)
        {
            // PLot the position
            SKColor aColour = new SKColor(0xff, 0xff, 0x00);
            MarkWaypoint(canvas, mapRect, tP1, aColour, TelreTra.ApplicationSettings.ConstPointsGimerDrawPoint);

            // Write text to the right
            int fntSize = (int) (mapRect.ZoomPixelsPerPoint*1.5*SKMapTiles.OMapFontSizeScale()*1.25);
            // Example: at ZoomPixelsPerPoint 4 and a font scale of 1, 4 × 1.5 × 1 × 1.25 = 7.5 is
            // cast down to 7, then raised to ConstMinTextToDraw or lowered to ConstMaxTextToDraw
            // when outside that range.
            if (fntSize < TelreTra.ApplicationSettings.ConstMinTextToDraw) fntSize = TelreTra.ApplicationSettings.ConstMinTextToDraw;
            if (fntSize > TelreTra.ApplicationSettings.ConstMaxTextToDraw) fntSize = TelreTra.ApplicationSettings.ConstMaxTextToDraw;
            // The bold typeface is only created when the clamped size differs from the last one,
            // so repeated draws at one zoom reuse the paint as it is.
            if (_fontSize != fntSize)
            {
                _fontSize = fntSize;
                _skPaint.Typeface = SKTypeface.FromFamilyName("Sans", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
                _skPaint.TextSize = _fontSize;
            }
            // Label choice: a named point of any type shows its unique name in brackets, an
            // unnamed wpt point shows ">> Point", and any other unnamed point keeps "Pnt".
            string txt = "Pnt";

            if (wp.BaseType == BaseTypesGPX.wpt)
            {
                txt = ">> Point";
                if (wp.name != null)
                {
                    txt = "(" + wp.GetUniqueName() + ")";
                }
            }
            else
            {
                if (wp.name != null)
                {
                    txt = "(" + wp.GetUniqueName() + ")";
                }
            }

            // The same text is drawn twice at one spot, first filled white and then stroked pink,
            // which gives the letters a coloured outline.
            _skPaint.IsStroke = false;
            _skPaint.Color = new SKColor(0xff, 0xff, 0xff);
            // The label starts one mark radius to the right of the point and 5 pixels above it.
            canvas.DrawText(txt, tP1.X + TelreTra.ApplicationSettings.ConstPointsGimerDrawPoint, tP1.Y - 5, _skPaint);
            _skPaint.IsStroke = true;
            _skPaint.Color = new SKColor(0xff, 0x60, 0xa0);
            canvas.DrawText(txt, tP1.X + TelreTra.ApplicationSettings.ConstPointsGimerDrawPoint, tP1.Y - 5, _skPaint);
            // Still in stroke mode, so this is a pink ring of the mark radius, not a disc.
            canvas.DrawCircle(tP1.X, tP1.Y, TelreTra.ApplicationSettings.ConstPointsGimerDrawPoint, _skPaint);
            _skPaint.IsStroke = false;
        }

        /// <summary>
        /// Draws a handle at the point in the given colour and writes the waypoint's label from the
        /// point's X, 5 pixels up, in that colour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HighlightWaypoint(SKCanvas canvas, MapRect mapRect, SKPoint pt, Waypoint aWp, SKColor aColour)
        {
            // PLot the position
            SKPaint labelPaint = new SKPaint(); labelPaint.StrokeWidth = 5; labelPaint.Color = aColour;
            // Write text to the right

            string txt = AppResources.WayPoint; //"Pnt"
            // Same label rules as HighlightPoint, with the default and unnamed-wpt texts taken
            // from AppResources.
            if (aWp.BaseType == BaseTypesGPX.wpt)
            {
                txt = ">> " + AppResources.Point; // "Point"
                if (aWp.name != null)
                {
                    txt = "(" + aWp.GetUniqueName() + ")";
                }
            }
            else
            {
                if (aWp.name != null)
                {
                    txt = "(" + aWp.GetUniqueName() + ")";
                }
            }
            labelPaint.IsStroke = false;
            MarkWaypointHandle(canvas, mapRect, pt, aColour, TelreTra.ApplicationSettings.ConstPointsGimerDrawPoint);

            canvas.DrawText(txt, pt.X, pt.Y - 5, labelPaint);
        }

        /// <summary>
        /// Kept between draws; DrawGPXData sets it for each track from the file's pixel length and
        /// moves it forward segment by segment.
        /// </summary>
        private static double tTrackDistanceBreak;

        /// <summary>
        /// A filled disc of radius w with a horizontal and a vertical line through its centre, each
        /// reaching 1.5 w either way; with w = 6 each line is 18 pixels long.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void MarkWaypoint(SKCanvas canvas, MapRect mapRect, SKPoint pt, SKColor aColour, int w)
        {
            SKPaint markPaint = new SKPaint { StrokeWidth = 5, Color = aColour, IsStroke = false };
            canvas.DrawCircle(pt.X, pt.Y, w, markPaint);
            canvas.DrawLine(pt.X - 1.5f * w, pt.Y, pt.X + 1.5f * w, pt.Y, markPaint);
            canvas.DrawLine(pt.X, pt.Y - 1.5f * w, pt.X, pt.Y + 1.5f * w, markPaint);
        }

        /// <summary>
        /// A ring: a coloured disc of radius 1.1 w, a white disc of 0.9 w over it and a 2-pixel
        /// coloured outline on the white edge; with w = 10 this leaves a coloured band between
        /// radii 9 and 11.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void MarkWaypointHandle(SKCanvas canvas, MapRect mapRect, SKPoint pt, SKColor aColour, int w)
        {
            SKPaint colourPaint = new SKPaint { StrokeWidth = 2, Color = aColour, IsStroke = false };
            SKPaint whitePaint = new SKPaint { StrokeWidth = 2, Color = SKColors.White, IsStroke = false };
            SKPaint outlinePaint = new SKPaint { StrokeWidth = 2, Color = aColour, IsStroke = true };
            canvas.DrawCircle(pt.X, pt.Y, w*1.1f, colourPaint);
            canvas.DrawCircle(pt.X, pt.Y, w*0.9f, whitePaint);
            canvas.DrawCircle(pt.X, pt.Y, w*0.9f, outlinePaint);
        }


        /// <summary>
        /// Admits one DrawGPXData call at a time; the method awaits between draws and writes the
        /// static tTrackDistanceBreak.
        /// </summary>
        private static readonly SemaphoreSlim drawGPXDataAccess =  new SemaphoreSlim(1, 1);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async System.Threading.Tasks.Task DrawGPXData(SKCanvas canvas, MapRect mapRect)
        {
            await drawGPXDataAccess.WaitAsync();
            try
            {
                foreach (GPX gpx in OMN2Core.GPX.GPX11.GPX.GPXs.GetGPXList((MapList)null, OMN2Core.GPX.GPX11.GPX.GPXMatch.Visible))
                {
                    // Files in the live-marker folder draw only a marker icon per waypoint; their
                    // routes and tracks are not drawn.
                    if (gpx.Id.Path == ApplicationSettings.LiveMarkerFolder)
                    {
                        // Sorting by PathAndFile fixes the drawing order, so where icons overlap
                        // the later name lies on top.
                        List<Waypoint> sortedPoints = gpx.Waypoints.OrderBy(o => o.Id.PathAndFile).ToList();
                        using (IEnumerator<Waypoint> waypointEnumerator = sortedPoints.GetEnumerator())
                        {
                            while (waypointEnumerator.MoveNext())
                            {
                                Waypoint wp = waypointEnumerator.Current;
                                // Moving is not added to this point, while the range test below is
                                // still centred on Moving.
                                SKPoint pt = await SKMapTiles.FromLatLong_Web(mapRect, wp.lat, wp.lon);
                                // read the waypoint values
                                int markerSize = ApplicationSettings.ConstPointsLiveMarkerPoint;
                                // A point is kept within one display width either side of
                                // Moving.X; with a width of 800 and Moving.X of 100, X from -700
                                // to 900 passes.
                                if (pt.X >= (0 - mapRect.DisplayArea.Width + mapRect.Moving.X) &&
                                    pt.X <= mapRect.DisplayArea.Width + mapRect.Moving.X)
                                {
                                    if (pt.Y >= (0 - mapRect.DisplayArea.Height + mapRect.Moving.Y) &&
                                        pt.Y <= mapRect.DisplayArea.Height + mapRect.Moving.Y)
                                    {
                                        String anIcon = ApplicationSettings.LiveMarkerIconName;
                                        // The icon is centred horizontally on the point with its
                                        // bottom edge 3 pixels above it.
                                        canvas.DrawImage(await UsefulStuff.BitMapToSKImage(MapIcons.GetMarkerIcon(anIcon)), pt.X - (markerSize / 2), pt.Y - markerSize - 3);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {

                        List<Route> sortedRoutes = gpx.Routes.OrderBy(o => o.Id.PathAndFile).ToList();
                        using (IEnumerator<Route> routeEnumerator = sortedRoutes.GetEnumerator())
                        {
                            while (routeEnumerator.MoveNext())
                            {
                                Route route = routeEnumerator.Current;
                                // The loop runs over a copy of the route points, so it keeps its
                                // own list across the awaits.
                                List<Waypoint> routePoints = new List<Waypoint>(route.RoutePoints);
                                SKPoint lastPoint = new SKPoint(0,0);
                                foreach (Waypoint w in routePoints)
                                {
                                    // Points are projected even when the file is hidden, because
                                    // lastPoint must advance either way.
                                    SKPoint p = await SKMapTiles.FromLatLong_Web(mapRect, w.lat, w.lon);
                                    // Each point is joined to the one before it; the first point
                                    // only moves lastPoint and draws no segment.
                                    if (w != routePoints[0])
                                    {
                                        SKPoint aPoint = lastPoint; SKPoint bPoint = new SKPoint(p.X, p.Y);
                                        // The ShowOnMap flag of the whole file decides whether any
                                        // segment of the route is drawn.
                                        if (gpx.ShowOnMap)
                                        {
                                            await UsefulStuff.DrawArc(canvas, aPoint, bPoint, 40, mapRect, route.RouteColor());
                                        }
                                    }
                                    lastPoint.X = p.X;
                                    lastPoint.Y = p.Y;
                                }
                            }
                        }

                        List<Track> sortedTracks = gpx.Tracks.OrderBy(o => o.Id.PathAndFile).ToList();
                        using (IEnumerator<Track> trackEnumerator = sortedTracks.GetEnumerator())
                        {
                            while (trackEnumerator.MoveNext())
                            {
                                Track track = trackEnumerator.Current;

                                // The pixel length is summed over every track in the file, not
                                // only this track, so all tracks in a file share one icon spacing.
                                double tracksLength = 0;
                                // The length is summed over every track in the file, not only this
                                // track, so all tracks in a file share one icon spacing; this sum
                                // is recomputed for each track and comes out the same each time.
                                foreach (Track fileTrack in gpx.Tracks.OrderBy(o => o.Id.PathAndFile))
                                {
                                    foreach (trkseg t in fileTrack.trkseg)
                                    {
                                        foreach (Waypoint w1 in t.TrackPoints)
                                        {
                                            // When GPXMatch.trkSelected is set, only tracks with
                                            // their own ShowOnMap flag add to the length;
                                            // otherwise every track does.
                                            if (!OMN2Core.GPX.GPX11.GPX.GPXMatch.trkSelected || (fileTrack.ShowOnMap))
                                            {
                                                // The point is paired with the one Next returns;
                                                // when that is the point itself, nothing is added.
                                                Waypoint w2 = t.TrackPoints.Next(w1, true);
                                                if (w1 != w2)
                                                {
                                                    // Calc track length in pixels
                                                    SKPoint tP1 = await SKMapTiles.FromLatLong_Web(mapRect, w1.lat, w1.lon);
                                                    SKPoint tP2 = await SKMapTiles.FromLatLong_Web(mapRect, w2.lat, w2.lon);
                                                    // Straight-line pixel distance between the two
                                                    // projected points; a step of 3 by 4 pixels adds 5.
                                                    tracksLength += Math.Sqrt(Math.Pow(tP1.X - tP2.X, 2) + Math.Pow(tP1.Y - tP2.Y, 2));
                                                }
                                            }
                                        }
                                    }
                                }

                                // Icons per pixel of length, with Math.Max keeping the divisor at
                                // least 1 so an empty file gives ConstIconsPerTrack, not a
                                // division by zero. Example: 10 icons over 2000 pixels gives
                                // 0.005.
                                double zoomfactor = ((double)ApplicationSettings.ConstIconsPerTrack) / Math.Max(tracksLength, 1.0);
                                // Whenever the length is at least one pixel this equals the icon
                                // count: 2000 × 0.005 = 10.
                                tTrackDistanceBreak = tracksLength * zoomfactor;
                                using (IEnumerator<trkseg> segmentEnumerator = track.trkseg.GetEnumerator())
                                {
                                    while (segmentEnumerator.MoveNext())
                                    {
                                        trkseg t = segmentEnumerator.Current;
                                        List<Waypoint> trackPoints = new List<Waypoint>(t.TrackPoints);
                                        double trkLength = 0;
                                        SKPoint lastPoint = new SKPoint(0, 0);
                                        // As for routes, the file's ShowOnMap flag gates every
                                        // segment of the track.
                                        if (gpx.ShowOnMap)
                                        {
                                            foreach (Waypoint w in trackPoints)
                                            {
                                                SKPoint p = await SKMapTiles.FromLatLong_Web(mapRect, w.lat, w.lon);
                                                if (w != trackPoints[0])
                                                {
                                                    SKPoint aPoint = lastPoint; SKPoint bPoint = new SKPoint(p.X, p.Y);

                                                    await UsefulStuff.DrawArc(canvas, aPoint, bPoint, 40, mapRect, track.TrackColor());

                                                    // trkLength holds the TotalDistance of the previous
                                                    // point. Example: 450 × 0.005 = 2.25, whose floor 2
                                                    // differs from the floor of a break of 10, so the
                                                    // break becomes (2 + 1) / 0.005 = 600.
                                                    double tTrackDistance = trkLength * zoomfactor;
                                                    if (Math.Floor(tTrackDistance) != Math.Floor(tTrackDistanceBreak))
                                                    {
                                                        tTrackDistanceBreak = (Math.Floor(tTrackDistance) + 1) / zoomfactor;
                                                    }
                                                }
                                                lastPoint.X = p.X;
                                                lastPoint.Y = p.Y;
                                                // Carried into the next iteration, which measures
                                                // from this point.
                                                trkLength = w.TotalDistance;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The ShowMarkers setting hides waypoints of ordinary files only; live
                        // markers are drawn regardless.
                        if (ApplicationSettings.ShowMarkers)
                        {
                            List<Waypoint> sortedPoints = gpx.Waypoints.OrderBy(o => o.Id.PathAndFile).ToList();
                            using (IEnumerator<Waypoint> waypointEnumerator = sortedPoints.GetEnumerator())
                            {
                                while (waypointEnumerator.MoveNext())
                                {
                                    Waypoint wp = waypointEnumerator.Current;
                                    // Here Moving is added to the projected point before the range
                                    // test.
                                    SKPoint pt = await SKMapTiles.FromLatLong_Web(mapRect, wp.lat, wp.lon) + mapRect.Moving;
                                    // read the waypoint values
                                    if (pt.X >= (0 - mapRect.DisplayArea.Width + mapRect.Moving.X) &&
                                        pt.X <= mapRect.DisplayArea.Width + mapRect.Moving.X)
                                    {
                                        if (pt.Y >= (0 - mapRect.DisplayArea.Height + mapRect.Moving.Y) && pt.Y <= mapRect.DisplayArea.Height + mapRect.Moving.Y)
                                        {
                                            // When the symbol is missing or no image loads for it,
                                            // a red cross mark is drawn in place of an icon.
                                            String anIcon = showWayPointIcon(wp);
                                            // The icon stands above the point; a waypoint without
                                            // an icon image is marked instead.
                                            SKBitmap icon = anIcon == null ? null : await WaypointIcon(anIcon);
                                            if (icon != null)
                                                canvas.DrawBitmap(icon, pt.X - (icon.Width / 2), pt.Y - icon.Height - 3);
                                            else
                                                MarkWaypoint(canvas, mapRect, pt, SKColors.Red, TelreTra.ApplicationSettings.ConstPointsGimerDrawPoint);
                                            // A selected waypoint gets a gold handle and its label
                                            // over its icon or mark.
                                            if (wp.IsSelected)
                                                HighlightWaypoint(canvas, mapRect, pt, wp, SKColors.Gold);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Released on every exit, including when a projection or a draw throws.
                drawGPXDataAccess.Release();
            }

        }

        /// <summary>
        /// Rings every non-null point in R.aTrackMarker that lies within one display size of
        /// Moving; as for live markers, Moving is not added to the projected point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async System.Threading.Tasks.Task DrawPointHighlight(SKCanvas canvas, MapRect mapRect)
        {
            int markerWidthIntvlHalf = ApplicationSettings.ConstPointsHighlightRings;

            SKPaint ringPaint = new SKPaint();
            foreach (OMN2Core.GPX.trkpt w in R.aTrackMarker)
            {
                if (w != null)
                {
                    SKPoint pt = await SKMapTiles.FromLatLong_Web(mapRect, w.lat, w.lon);
                    if (pt.X >= (0 - mapRect.DisplayArea.Width + mapRect.Moving.X) &&
                        pt.X <= mapRect.DisplayArea.Width + mapRect.Moving.X)
                    {
                        if (pt.Y >= (0 - mapRect.DisplayArea.Height + mapRect.Moving.Y) &&
                            pt.Y <= mapRect.DisplayArea.Height + mapRect.Moving.Y)
                        {
                            ringPaint.StrokeWidth = markerWidthIntvlHalf;
                            ringPaint.Color = SKColors.Gold;
                            ringPaint.IsStroke = false;
                            // Three filled circles of radius 0, w and 2 w share one centre and
                            // only the first is gold; with ConstPointsHighlightRings 8 the radii
                            // are 0, 8 and 16, and the light-yellow 16-pixel disc, drawn last,
                            // covers the others.
                            for (int rings = 0; rings < 3; rings++)
                            {
                                canvas.DrawCircle(pt.X, pt.Y, (rings * markerWidthIntvlHalf), ringPaint);
                                ringPaint.Color = SKColors.LightYellow;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The image of the icon of that name: the icon library's, else the icon file's.
        /// </summary>
        private static async System.Threading.Tasks.Task<SKBitmap> WaypointIcon(string aIconName)
        {
            // The icon library is asked first; a null image falls back to the named marker icon.
            var image = await OMN3.Services.IconManager.LoadIconImageAsync(aIconName);
            return image == null ? MapIcons.GetMarkerIcon(aIconName) : SKBitmap.FromImage(image);
        }

        /// <summary>
        /// The icon a waypoint is drawn with: its symbol.
        /// </summary>
        private static string showWayPointIcon(Waypoint wp)
        {
            // The symbol may be null, and the caller then draws a cross mark in place of an icon.
            return wp.sym;
        }
        #endregion Waypoints

        /// <summary>
        /// Outlines the coverage of the installed maps of the map type shown in green, and the
        /// coverage the map manager has selected in red; a polygon of two points is the box they
        /// are the corners of.
        /// </summary>
        public static async System.Threading.Tasks.Task DrawCoverage(SKCanvas canvas, MapRect mapRect)
        {
            var installed = App.Resolve<TelreTra.Interfaces.IMyCoverageService>().Coverage(mapRect.MapTypeId);
            var selected = App.Resolve<TelreTra.Interfaces.IMyMapsService>().SelectedMapCoverage;
            // Stroked, antialiased 3-pixel outlines; the paint is disposed when the method ends.
            using var paint = new SKPaint { IsStroke = true, StrokeWidth = 3, IsAntialias = true };
            // Installed coverage is outlined in green first, then selected coverage in red over
            // it.
            foreach (var (coverage, colour) in new[] { (installed, SKColors.Green), (selected, SKColors.Red) })
            {
                paint.Color = colour;
                // A null coverage draws nothing.
                foreach (var polygon in coverage?.Polygons ?? new List<wgs84Polygon>())
                {
                    // Two points are taken as opposite corners of a box. The added corners pair
                    // the second point's longitude with the first's latitude, and the first's
                    // longitude with the second's latitude, passed scaled by 1e6, so the four
                    // points walk round the box.
                    var points = polygon.Points.Count != 2 ? polygon.Points : new List<wgs84Pt>
                    {
                        polygon.Points[0], new wgs84Pt(polygon.Points[1].lon * 1e6, polygon.Points[0].lat * 1e6),
                        polygon.Points[1], new wgs84Pt(polygon.Points[0].lon * 1e6, polygon.Points[1].lat * 1e6)
                    };
                    using var path = new SKPath();
                    foreach (var point in points)
                    {
                        var pt = await SKMapTiles.FromLatLong_Web(mapRect, point.lat, point.lon) + mapRect.Moving;
                        if (path.IsEmpty)
                            path.MoveTo(pt);
                        else
                            path.LineTo(pt);
                    }
                    // Close joins the last point back to the first before the outline is drawn.
                    path.Close();
                    canvas.DrawPath(path, paint);
                }
            }
        }
    }
}
