using System.Collections.Generic;
using TelreTra.OGrids;

namespace OMN3.Map
{
    /// <summary>
    /// A line on the map through its points, each a longitude (X) and latitude (Y).
    /// </summary>
    public class MapLine
    {
        public List<OPoint> Points { get; } = new List<OPoint>();
    }
}
