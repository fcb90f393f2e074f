namespace TelreTra.Interfaces
{
    /// <summary>
    /// The running download service: its notification text and stopping it.
    /// </summary>
    public interface IActionService
    {
        void Stop();

        void UpdateMessage(string aContentTitle, string aContentText);

        /// <summary>
        /// Tells the service nothing is queued or downloading, so it may stop.
        /// </summary>
        void NothingQueuedOrDownloading(bool force = false);
    }
}
