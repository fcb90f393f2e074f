using ALVATIA.Map;

namespace TelreTra
{
    public static class ApplicationSettings
    {
        /// <summary>
        /// The folder whose waypoints are live markers.
        /// </summary>
        public const string LiveMarkerFolder = "LiveMarkers";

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
