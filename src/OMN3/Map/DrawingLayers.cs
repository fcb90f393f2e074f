namespace OMN3.Map
{
    /// <summary>
    /// The layers the map view draws, bottom first: the map tiles, then the overlays (waypoints,
    /// routes and tracks).
    /// </summary>
    public enum DrawingLayers
    {
        Map,
        Overlays
    }
}
