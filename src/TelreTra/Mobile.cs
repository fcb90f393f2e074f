namespace TelreTra
{
    /// <summary>
    /// How the map starts on each platform.
    /// </summary>
    public static class Mobile
    {
        public static double DefaultMap_ZoomLevel_iOS { get; } = 12;
        public static double DefaultMap_ZoomLevel_Droid { get; } = 12;
        public static double DefaultMap_ZoomLevel_macOS { get; } = 12;

        /// <summary>
        /// The map centre is looked up on two grid levels, the finest first.
        /// </summary>
        public static bool UseTwoLevelGridProjection { get; } = true;
    }
}
