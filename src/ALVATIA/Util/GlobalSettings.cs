namespace ALVATIA.Util
{
    public static class GlobalSettings
    {
        /// <summary>
        /// The deepest level of detail of the map tiles; map points are kept at this level.
        /// </summary>
        public static int MaxLevelOfDetail { get; set; } = 21;

        /// <summary>
        /// The keys under which the home page's view models are resolved.
        /// </summary>
        public const string SearchManagerViewModel = nameof(SearchManagerViewModel);
        public const string EditWaypointViewModel = nameof(EditWaypointViewModel);

        /// <summary>
        /// Whether the home page shows its sync button.
        /// </summary>
        public static bool IsLinuxMap { get; set; }

        public static GIFinder.GameType CurrentGame { get; set; } = GIFinder.GameType.None;
    }
}
