using ALVATIA.Map;

namespace TelreTra.socket
{
    /// <summary>
    /// A file of points sent on from a third party, with the GPX it was read into.
    /// </summary>
    public class ForwardData
    {
        public GPX gpx { get; set; }
    }
}
