using System;
using System.Globalization;
using ALVATIA.Map;

namespace OMN2Core.GPX
{
    /// <summary>
    /// A highlighted point of a track or route: where it is and when it was passed.
    /// </summary>
    public class trkpt
    {
        public trkpt(double aLat, double aLon)
        {
            lat = aLat;
            lon = aLon;
        }

        /// <summary>
        /// aTime is ISO 8601 text, e.g. 2020-05-01T10:00:00.000Z.
        /// </summary>
        public trkpt(double aLat, double aLon, string aTime)
            : this(aLat, aLon, DateTime.Parse(aTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal))
        {
        }

        private trkpt(double aLat, double aLon, DateTime aTime) : this(aLat, aLon)
        {
            time = aTime;
        }

        public double lat { get; }
        public double lon { get; }
        public DateTime time { get; }

        public static explicit operator trkpt(Waypoint aWaypoint)
        {
            return new trkpt(aWaypoint.lat, aWaypoint.lon, aWaypoint.time);
        }
    }
}
