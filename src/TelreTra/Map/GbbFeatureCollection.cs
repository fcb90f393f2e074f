using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace TelreTra.Map
{
    /// <summary>
    /// A GeoJSON feature collection of map features: shops, roads, city blocks, ways.
    /// </summary>
    public class GbbFeatureCollection
    {
        public string type { get; set; }

        public List<GbbFeature> features { get; set; }
    }

    public class GbbFeature
    {
        public GbbGeometry geometry { get; set; }

        public GbbProperties properties { get; set; }
    }

    public class GbbGeometry
    {
        public string type { get; set; }

        /// <summary>
        /// The parts of the geometry: for a MultiPolygon each is a List&lt;List&lt;double[]&gt;&gt; of
        /// rings, for a MultiLineString a List&lt;double[]&gt; of points, each point [lon, lat].
        /// </summary>
        public List<dynamic> coordinates { get; set; }

        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            if (type == "MultiPolygon")
                coordinates = coordinates.Select(part => (dynamic)((JArray)part).ToObject<List<List<double[]>>>()).ToList();
            else if (type == "MultiLineString")
                coordinates = coordinates.Select(part => (dynamic)((JArray)part).ToObject<List<double[]>>()).ToList();
        }
    }

    public class GbbProperties
    {
        public string type { get; set; }

        public string block_type { get; set; }
    }
}
