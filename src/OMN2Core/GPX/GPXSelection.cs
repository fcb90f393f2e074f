/*
 * Tests a screen position against the GPX data drawn on the map. AboveArc walks the routes, track
 * segments and waypoint list of every visible GPX and hands each list to its four-argument
 * overload, returning true at the first hit. AboveWaypoint turns a five-pixel radius into a map
 * distance and searches in four passes. The first pass covers the files offered for highlighting,
 * where the first near point is stored in R and ends the search with true. The second covers the
 * alternative and main route files, which only update R's highlights, and the last two append near
 * points to R.aTrackMarker. Each public method admits one caller at a time through its own
 * semaphore.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TelreTra;
using OMN3.Map;
using ALVATIA.Map;
using OMN2Core.Utils;
using TelreTra.OGrids;
using OMN2Core.GPX.GPX11;

namespace OMN2Core.GPX
{
    partial class GPXSelection
    {
        /// <summary>
        /// Hit radius in screen pixels; AboveWaypoint multiplies it by the display scale before
        /// turning it into map distance.
        /// </summary>
        private const int _tolerance = 5; // Pixels

        /// <summary>
        /// Admits one AboveArc call at a time; AboveWaypoint has its own semaphore, so the two
        /// methods can still run at the same time.
        /// </summary>
        private static readonly SemaphoreSlim aboveArcAccess = new SemaphoreSlim(1, 1);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async Task<bool> AboveArc(MapRect mapRect, OPoint aPoint, double aDist)
        {
            // Awaited before the try so that the finally block only releases a slot this call
            // holds.
            await aboveArcAccess.WaitAsync();
            try
            {
                // For each file, routes are tried first, then every track segment, then the file's
                // waypoints; the first hit ends the whole search.
                foreach (ALVATIA.Map.GPX g1 in GPX11.GPX.GPXs.GetGPXList(null, GPX11.GPX.GPXMatch.Visible))
                {
                    {
                        // Search Routes
                        foreach (Route r in g1.Routes)
                            if (await AboveArc(mapRect, aPoint, aDist, r.RoutePoints))
                            {
                                // Returning from inside the try still runs the finally block, so
                                // the semaphore is released on every exit path.
                                return true;
                            }
                        // Search Tracks
                        foreach (Track t in g1.Tracks)
                            foreach (trkseg tr in t.trkseg)
                            {
                                if (await AboveArc(mapRect, aPoint, aDist, tr.TrackPoints))
                                {
                                    return true;
                                }
                            }
                        // Search Waypoints
                        if (await AboveArc(mapRect, aPoint, aDist, g1.Waypoints))
                        {
                            return true;
                        }
                    }
                }
            }
            finally
            {
                aboveArcAccess.Release();
            }

            return false;
        }

        private static readonly SemaphoreSlim aboveWaypointAccess = new SemaphoreSlim(1, 1);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async Task<bool> AboveWaypoint(MapRect mapRect, OPoint aPoint)
        {
            await aboveWaypointAccess.WaitAsync();
            try
            {
                // Example: with ScaleValue 2 the 5-pixel radius becomes 10 device pixels, and at
                // ZoomPixelsPerPoint 4 aDist is 10 / 4 = 2.5 map points, so the radius shrinks in
                // map terms as the zoom grows.
                double tolerancePixels = mapRect.Scaler.ScaleValue * _tolerance; // i.e. 5 pixels
                double aZoom = mapRect.ZoomPixelsPerPoint;
                double aDist = tolerancePixels / aZoom;
                // First pass: when GPXMatch.trkSelected is set, the trkVisible list is searched,
                // else the Visible list, in both cases through its VisibleGPXsForHighlight subset;
                // the first near point wins.
                foreach (ALVATIA.Map.GPX g1 in GPX11.GPX.GPXMatch.trkSelected ? GPX11.GPX.GPXs.GetGPXList(null, GPX11.GPX.GPXMatch.trkVisible).VisibleGPXsForHighlight : GPX11.GPX.GPXs.GetGPXList(null, GPX11.GPX.GPXMatch.Visible).VisibleGPXsForHighlight)
                {
                    {
                        // Search Routes
                        foreach (Route r in g1.Routes)
                        {
                            foreach (Waypoint w in r.RoutePoints)
                            {
                                if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, w.lat, w.lon, aDist))
                                {
                                    // The near point is copied into R as a new track point with
                                    // its position and its time as text to the millisecond, and
                                    // the method returns true at once, so the later passes are
                                    // skipped.
                                    R.aRouteHighlight = new trkpt(w.lat, w.lon, w.time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                                    return true;
                                }
                            }
                        }
                        {
                            // Search Tracks
                            foreach (Track t in g1.Tracks)
                                foreach (trkseg te in t.trkseg)
                                    foreach (Waypoint tr in te.TrackPoints)
                                        if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, tr.lat, tr.lon, aDist))
                                        {
                                            R.aTrackHighlight = new trkpt(tr.lat, tr.lon, tr.time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                                            return true;
                                        }
                        }
                        if (g1.Waypoints.Count > 0)
                        {
                            // Search Waypoint
                            foreach (Waypoint w in g1.Waypoints)
                                if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, w.lat, w.lon, aDist))
                                {
                                    // Free waypoints are stored as a WayPt, without a time.
                                    R.aWaypointHighlight = new WayPt(w.lat, w.lon);
                                    return true;
                                }
                        }
                    }
                }
                // Second pass, reached only when the first found nothing: the alternative and main
                // route files are searched without returning, so each near point overwrites the
                // previous highlight and the last one found is kept.
                MapList mls = new MapList();
                mls.Add(ApplicationSettings.AppArea().alternativeRoutes);
                mls.Add(ApplicationSettings.AppArea().mainRoutes);
                foreach (ALVATIA.Map.GPX g1 in GPX11.GPX.GPXs.GetGPXList(mls, GPX11.GPX.GPXMatch.Visible))
                {
                    {
                        // Search Routes
                        foreach (Route r in g1.Routes)
                        {
                            foreach (Waypoint w in r.RoutePoints)
                            {
                                if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, w.lat, w.lon, aDist))
                                    R.aRouteHighlight = new trkpt(w.lat, w.lon, w.time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                            }
                        }
                        // Search Tracks
                        foreach (Track t in g1.Tracks)
                            foreach (trkseg te in t.trkseg)
                                foreach (Waypoint tr in te.TrackPoints)
                                    if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, tr.lat, tr.lon, aDist))
                                    {
                                        R.aTrackHighlight = new trkpt(tr.lat, tr.lon,
                                            tr.time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                                        // Leaves only this segment's point loop, so the first near
                                        // point of each segment is taken and a later segment's hit
                                        // overwrites it.
                                        break;
                                    }

                        if (g1.Waypoints.Count > 0)
                        {
                            // Search Waypoint
                            foreach (Waypoint w in g1.Waypoints)
                                if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, w.lat, w.lon, aDist))
                                    R.aWaypointHighlight = new WayPt(w.lat, w.lon);
                        }
                    }
                }
                // Third pass over the marker route files: every near point is appended to
                // R.aTrackMarker instead of replacing one highlight, and nothing in this method
                // clears that list.
                MapList ls = new MapList(ApplicationSettings.AppArea().markerRoutes);
                foreach (ALVATIA.Map.GPX g1 in OMN2Core.GPX.GPX11.GPX.GPXs.GetGPXList(ls, GPX11.GPX.GPXMatch.Visible))
                {
                    {
                        // Search Routes
                        foreach (Route r in g1.Routes)
                        {
                            foreach (trkpt w in r.RoutePoints)
                            {
                                if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, w.lat, w.lon, aDist))
                                    R.aTrackMarker.Add(w);
                            }
                        }
                        // Search Tracks
                        foreach (Track t in g1.Tracks)
                            foreach (trkseg te in t.trkseg)
                                foreach (trkpt tr in te.TrackPoints)
                                    if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, tr.lat, tr.lon, aDist))
                                    {
                                        // As in the second pass, only the first near point of each
                                        // segment is added.
                                        R.aTrackMarker.Add(tr);
                                        break;
                                    }

                        if (g1.Waypoints.Count > 0)
                        {
                            // Search Waypoint
                            foreach (Waypoint w in g1.Waypoints)
                                if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, w.lat, w.lon, aDist))
                                    R.aTrackMarker.Add(new trkpt(w.lat, w.lon));
                        }
                    }
                }

                // Fourth pass: waypoints of mapRect with type "bsId" that sit in the live-marker
                // folder are added as new track points when near.
                foreach (Waypoint wp in mapRect.Waypoints)
                {
                    if ((wp.type == "bsId") && (wp.Id.Path == ApplicationSettings.LiveMarkerFolder))
                    {
                        if (await isNearPointMapRect(mapRect, aPoint.X, aPoint.Y, wp.lat, wp.lon, aDist))
                            R.aTrackMarker.Add(new trkpt(wp.lat, wp.lon));
                    }
                }
            }
            finally
            {
                // Released on every exit, including the early returns of the first pass.
                aboveWaypointAccess.Release();
            }

            // Reached whenever the first pass finds nothing, even when later passes set highlights
            // or added markers, so false does not mean R was left unchanged.
            return false;
        }
    }
}
