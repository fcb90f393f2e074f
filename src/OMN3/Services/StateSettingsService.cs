namespace OMN3.Services
{
    /// <summary>
    /// The calls through which the map's pointer state is read.
    /// </summary>
    public static class StateSettingsService
    {
        public enum ID
        {
            Get_MouseOverWaypointSel
        }
    }
}
