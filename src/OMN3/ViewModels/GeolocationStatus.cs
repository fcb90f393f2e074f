namespace OMN3.ViewModels
{
    /// <summary>
    /// How good the last GPS fix is.
    /// </summary>
    public enum GeolocationStatus
    {
        Accurate,
        NoSignal,
        NoTimestamp,
        NoData,
        Delayed,
        SignalLow
    }
}
