using ALVATIA.Map;

namespace TelreTra
{
    public static class ApplicationSettings
    {
        /// <summary>
        /// The folder whose waypoints are live markers.
        /// </summary>
        public const string LiveMarkerFolder = "LiveMarkers";

        /// <summary>
        /// Sizes in pixels for drawing on the map: a point's marker radius, a live marker's icon and
        /// the spacing of the highlight rings; the smallest and largest label text.
        /// </summary>
        public const int ConstPointsGimerDrawPoint = 6;
        public const int ConstPointsLiveMarkerPoint = 32;
        public const int ConstPointsHighlightRings = 4;
        public const int ConstMinTextToDraw = 10;
        public const int ConstMaxTextToDraw = 40;

        /// <summary>
        /// How many direction icons a track is drawn with, whatever its length.
        /// </summary>
        public const int ConstIconsPerTrack = 10;

        /// <summary>
        /// The icon live markers are drawn with.
        /// </summary>
        public const string LiveMarkerIconName = "livemarker";

        /// <summary>
        /// Whether the waypoints of the GPX files are drawn on the map.
        /// </summary>
        public static bool ShowMarkers { get; set; } = true;

        private static readonly Area _appArea = new Area();

        /// <summary>
        /// The route sets of the area the app works in.
        /// </summary>
        public static Area AppArea()
        {
            return _appArea;
        }

        public class Area
        {
            public GPX alternativeRoutes { get; set; } = new GPX();
            public GPX mainRoutes { get; set; } = new GPX();
            public GPX markerRoutes { get; set; } = new GPX();
        }
    }
}
