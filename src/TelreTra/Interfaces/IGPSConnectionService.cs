using System.Threading.Tasks;
using ALVATIA.Map;
using TelreTra.DataObject;

namespace TelreTra.Interfaces {
    /// <summary>
    /// GPS access, plus recording of a tracklog into a GPX track.
    /// </summary>
    public interface IGPSConnectionService {
        event NotifyLocationChanged LocationChanged;
        event NotifyTracklogStatusChanged RecordingTracklogStatusChanged;

        GPSLocation Location { get; }
        /// <summary>
        /// The last fix's time, its speed in metres a second and its UTM grid reference; null
        /// while there is no fix.
        /// </summary>
        System.DateTimeOffset? LastTimestamp { get; }
        double? Speed { get; }
        string GridSquare { get; }
        /// <summary>
        /// The length of the tracklog's track and the height it climbed, null when there is none.
        /// </summary>
        string DistanceFormatted { get; }
        string AscentFormatted { get; }
        GPX TracklogGpx { get; }
        Track TracklogTrk { get; }
        /// <summary>
        /// This is the segment that receives recorded points, nested inside TracklogTrk and
        /// TracklogGpx.
        /// </summary>
        trkseg TracklogTrkseg { get; }

        Task StartGPSAsync ();
        bool GPSOn { get; }
        /// <summary>
        /// This setter exists next to the Pause and Resume tasks, so either way can change the
        /// paused state.
        /// </summary>
        bool TracklogPaused { get; set; }
        bool TracklogRecording { get; }

        Task StartTracklogAsync ();
        Task PauseTracklogAsync ();
        Task ResumeTracklogAsync ();
        Task StopTracklogAsync ();
        Task StopGPSAsync ();
        void UpdateSettings ();
        /// <summary>
        /// Resets the connection state shown for the GPS, as after connecting afresh.
        /// </summary>
        void SetConnected ();

        // Location / Service lifecycle
        Task OnDestroyAsync ();
        /// <summary>
        /// Lifecycle hooks let the platform host forward its app events to this service.
        /// </summary>
        Task RestartIfNeededAsync ();
        Task OnResumeAsync ();
        Task OnPauseAsync ();
        Task LoadTracklogGpxAsync ();
    }
}
