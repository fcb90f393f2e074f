using System.Resources;

namespace OMN3.Resources
{
    /// <summary>
    /// The app's strings, kept in AppResources.resx.
    /// </summary>
    public class AppResources
    {
        private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(AppResources));

        public static string Tracklog_GPSServiceNotRunning => _resourceManager.GetString(nameof(Tracklog_GPSServiceNotRunning));

        public static string Error => _resourceManager.GetString(nameof(Error));

        public static string OK => _resourceManager.GetString(nameof(OK));

        public static string PrintImageZoomMustBeManual => _resourceManager.GetString(nameof(PrintImageZoomMustBeManual));

        public static string GotoTitle => _resourceManager.GetString(nameof(GotoTitle));

        public static string MapsLoaded => _resourceManager.GetString(nameof(MapsLoaded));

        public static string MapPlace => _resourceManager.GetString(nameof(MapPlace));

        public static string FindTitle => _resourceManager.GetString(nameof(FindTitle));
    }
}
