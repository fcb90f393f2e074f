namespace OMN3.Extensions
{
    /// <summary>
    /// What the app is doing: reading the map, or recording a tracklog.
    /// </summary>
    public enum AppStates
    {
        read,
        record
    }
}
