using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN3.Map;
using TelreTra.OGrids;

namespace OMN2Core.GPX
{
    /// <summary>
    /// Distances on the map between the pointer and the points and lines of GPX documents, in map
    /// points at the map's level of detail.
    /// </summary>
    partial class GPXSelection
    {
        /// <summary>
        /// True when a point of the list, or the line through them, is within aDist of aPoint.
        /// </summary>
        private static Task<bool> AboveArc(MapRect mapRect, OPoint aPoint, double aDist, IEnumerable<Waypoint> aPoints)
        {
            var pixels = (aPoints ?? Enumerable.Empty<Waypoint>()).Select(x => mapRect.ToMapPoint(x.lat, x.lon)).ToList();
            for (int i = 0; i < pixels.Count; i++)
            {
                var from = pixels[i];
                var to = i + 1 < pixels.Count ? pixels[i + 1] : from;
                if (DistanceToSegment(aPoint.X, aPoint.Y, from, to) <= aDist)
                    return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        private static Task<bool> isNearPointMapRect(MapRect mapRect, double aX, double aY, double aLat, double aLon, double aDist)
        {
            var pixel = mapRect.ToMapPoint(aLat, aLon);
            return Task.FromResult(DistanceToSegment(aX, aY, pixel, pixel) <= aDist);
        }

        private static double DistanceToSegment(double aX, double aY, (double X, double Y) aFrom, (double X, double Y) aTo)
        {
            double dx = aTo.X - aFrom.X, dy = aTo.Y - aFrom.Y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((aX - aFrom.X) * dx + (aY - aFrom.Y) * dy) / lengthSquared));
            double nearestX = aFrom.X + t * dx, nearestY = aFrom.Y + t * dy;
            return Math.Sqrt((aX - nearestX) * (aX - nearestX) + (aY - nearestY) * (aY - nearestY));
        }
    }
}
