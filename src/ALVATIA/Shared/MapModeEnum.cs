namespace ALVATIA.Shared
{
    /// <summary>
    /// What a click on the map works on.
    /// </summary>
    public enum MapModeEnum
    {
        Browse,
        Waypoints,
        Routes,
        Tracks
    }
}
