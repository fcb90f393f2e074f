namespace OMN3.Extensions
{
    public static class SharedDefinitions
    {
        /// <summary>
        /// Record while the GPS records a tracklog, else read.
        /// </summary>
        public static AppStates ApplicationState => App.GPSConnectionService.TracklogRecording ? AppStates.record : AppStates.read;
    }
}
