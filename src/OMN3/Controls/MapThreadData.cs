namespace OMN3.Controls
{
    /// <summary>
    /// The size of the map's tile buffer: tiles across, and down.
    /// </summary>
    public static class MapThreadData
    {
        public static int mGridSize = 6;
    }
}
