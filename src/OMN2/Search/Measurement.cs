namespace OMN2.Search
{
    /// <summary>
    /// A WGS84 position read from a reference; both parts are null when the text held none.
    /// </summary>
    public class Measurement
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
