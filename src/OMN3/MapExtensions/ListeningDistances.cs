using System.Collections.Generic;
using OMN3.Map;

namespace OMN3.MapExtensions
{
    /// <summary>
    /// The areas the map page's statistics were taken over, as drawn on the map.
    /// </summary>
    public class ListeningDistances
    {
        public List<wgs84Polygon> Areas { get; private set; } = new List<wgs84Polygon>();

        public void Refresh(List<wgs84Polygon> aAreas)
        {
            Areas = aAreas;
        }
    }
}
