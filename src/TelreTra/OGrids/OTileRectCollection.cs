using System.Collections.Generic;

namespace TelreTra.OGrids
{
    /// <summary>
    /// The tile rectangles of the map's index, each a section at its level of detail.
    /// </summary>
    public static class OTileRectCollection
    {
        public static List<OTileRect> Collection { get; } = new List<OTileRect>();
    }
}
