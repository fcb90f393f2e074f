namespace OMN3.MapExtensions
{
    /// <summary>
    /// The overlays the map page draws over the map.
    /// </summary>
    public static class MapExtensions
    {
        public static readonly ListeningDistances _ListeningDistances = new ListeningDistances();
    }
}
