namespace OMN3
{
    /// <summary>
    /// The settings the config file may hold, with their defaults.
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// How often the GPS statistics are shown afresh while reading the map, and while recording.
        /// </summary>
        public double IntervalReadModeSeconds { get; set; } = 1;

        public double IntervalRecordModeSeconds { get; set; } = 1;
    }
}
