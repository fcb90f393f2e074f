using Realms;

namespace OMN2Core.RTB
{
    /// <summary>
    /// What a notes store was made for: the map position it goes with.
    /// </summary>
    public class MetadataDBModel : RealmObject
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Zoom { get; set; }
    }
}
