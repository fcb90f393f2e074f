namespace OMN2.GPX.GPX11.Waypoints
{
    /// <summary>
    /// The number of a waypoint's style, as kept in its "wpstyle" extension.
    /// </summary>
    public class gpxw_WaypointStyle_ext
    {
        public int wpstyle;

        public override string ToString()
        {
            return wpstyle.ToString();
        }
    }
}
