using System.Collections.Generic;
using System.Linq;
using ALVATIA.Map;

namespace RENVAVAN.ViewModels
{
    /// <summary>
    /// The latitudes and longitudes a set of points spans, and its centre.
    /// </summary>
    public class GpxBounds
    {
        public GpxBounds(IEnumerable<Waypoint> aPoints)
        {
            var points = aPoints.ToList();
            if (points.Count == 0)
                return;
            MinLatitude = points.Min(x => x.lat);
            MaxLatitude = points.Max(x => x.lat);
            MinLongitude = points.Min(x => x.lon);
            MaxLongitude = points.Max(x => x.lon);
            Center = new Waypoint(null, "", (MinLatitude + MaxLatitude) / 2, (MinLongitude + MaxLongitude) / 2);
        }

        public double MinLatitude { get; }
        public double MaxLatitude { get; }
        public double MinLongitude { get; }
        public double MaxLongitude { get; }

        /// <summary>
        /// The middle of the span; null when there are no points.
        /// </summary>
        public Waypoint Center { get; }
    }
}
