namespace OMN3.ViewModels
{
    /// <summary>
    /// The settings category chosen in the settings panel; None when none.
    /// </summary>
    public enum SettingsType
    {
        None,
        Units,
        Map,
        Editing,
        WaypointInfo,
        GPSMarker,
        Data,
        EstimatedTime,
        Reset,
        Account
    }
}
