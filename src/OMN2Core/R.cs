using System.Collections.Generic;
using OMN2Core.GPX;

namespace OMN2Core
{
    /// <summary>
    /// What the map highlights: the route, track and waypoint under the pointer, and the track
    /// markers hit.
    /// </summary>
    public static class R
    {
        /// <summary>
        /// Show every received data point, not only those in the user's area.
        /// </summary>
        public static bool showAllDataPoints;

        public static trkpt aRouteHighlight;
        public static trkpt aTrackHighlight;
        public static WayPt aWaypointHighlight;
        public static List<trkpt> aTrackMarker = new List<trkpt>();
    }
}
