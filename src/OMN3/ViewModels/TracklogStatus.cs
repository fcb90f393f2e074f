namespace OMN3.ViewModels
{
    /// <summary>
    /// Whether a tracklog is being recorded.
    /// </summary>
    public enum TracklogStatus
    {
        OnRecording,
        OnStopped
    }
}
