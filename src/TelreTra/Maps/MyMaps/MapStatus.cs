namespace TelreTra.Maps.MyMaps
{
    /// <summary>
    /// The state of a map, or of a product taken over its maps, as the My Maps list shows it.
    /// </summary>
    public enum MapStatus
    {
        Unknown,
        NotDownloaded,
        Downloading,
        Partial,
        Downloaded
    }
}
