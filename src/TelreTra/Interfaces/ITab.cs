namespace TelreTra.Interfaces
{
    /// <summary>
    /// The platform's tab service, which keeps the id of the tracklog being recorded.
    /// </summary>
    public interface ITab
    {
        int RecordingTrackId { get; set; }
    }
}
