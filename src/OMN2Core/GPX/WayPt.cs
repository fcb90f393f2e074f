namespace OMN2Core.GPX
{
    /// <summary>
    /// A highlighted waypoint's position.
    /// </summary>
    public class WayPt
    {
        public WayPt(double aLat, double aLon)
        {
            lat = aLat;
            lon = aLon;
        }

        public double lat { get; }
        public double lon { get; }
    }
}
