namespace OMN2.GPX.GPX11.Waypoints
{
    /// <summary>
    /// The hours a waypoint's time was adjusted by, as kept in its "Adj" extension.
    /// </summary>
    public class gpxw_WaypointAdjustedTime
    {
        public int AdjTime;

        public override string ToString()
        {
            return AdjTime.ToString();
        }
    }
}
