using ALVATIA.Map;
using TelreTra.Utils;

namespace RENVAVAN.ViewModels
{
    /// <summary>
    /// A GPX file as the map shows it: its document and tracks.
    /// </summary>
    public interface BaseGpxFile
    {
        string Name { get; }

        bool ShowOnMap { get; }

        GPX Gpx { get; }

        DirtyCollection<Track> Tracks { get; }
    }
}
