using System.Collections.Generic;
using OMN3.Map;

namespace TelreTra.State
{
    /// <summary>
    /// The statistics the map page shows: the areas they were taken over.
    /// </summary>
    public class StatisticsState
    {
        public static StatisticsState Instance { get; } = new StatisticsState();

        public StatisticsSet Statistics { get; } = new StatisticsSet();

        public class StatisticsSet
        {
            public List<wgs84Polygon> Areas { get; } = new List<wgs84Polygon>();
        }
    }
}
