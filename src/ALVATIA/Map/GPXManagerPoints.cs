using System.Collections.Generic;
using System.Linq;
using TelreTra;
using TelreTra.Utils;

namespace ALVATIA.Map
{
    public static partial class GPXManager
    {
        /// <summary>
        /// Repaints the points of the tracks and routes, whose band shows whether their GPX is selected.
        /// </summary>
        public static void UpdateTrackAndRoutePoints()
        {
            foreach (var gpx in GPXS)
                foreach (var point in gpx.TrackPoints.Concat(gpx.RoutePoints))
                    point.SetBandColor();
        }

        /// <summary>
        /// Colours the band of each selected point, and marks its GPX changed.
        /// </summary>
        public static void SetWpStyleOnSelectedObjects(string aStyle)
        {
            foreach (var waypoint in Waypoints.Where(x => x.IsSelected && x.ForeUnknown == null).ToList())
            {
                waypoint.BandColor = MapColoursHelper.FromString(aStyle);
                var gpx = waypoint.GetGPX();
                if (gpx != null)
                    gpx.IsDirty = true;
            }
        }

        /// <summary>
        /// Keeps selected only the points whose own id is aId.
        /// </summary>
        private static void UnSelectWaypointsNotInMyCollection(DirtyCollection<Waypoint> aWaypoints, ID aId)
        {
            aWaypoints?.Where(x => x.IsSelected).ToList().ForEach(x => x.IsSelected = (x.Id == aId));
        }

        /// <summary>
        /// Takes the points with those ids out of the list.
        /// </summary>
        private static void Clear(this DirtyCollection<Waypoint> aWaypoints, IEnumerable<ID> aIds)
        {
            var ids = new HashSet<ID>(aIds.ToList());
            foreach (var waypoint in aWaypoints.Where(x => ids.Contains(x.Id)).ToList())
                aWaypoints.Remove(waypoint);
        }
    }
}
