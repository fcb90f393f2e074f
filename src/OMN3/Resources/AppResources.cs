using System.Resources;

namespace OMN3.Resources
{
    /// <summary>
    /// The app's strings, kept in AppResources.resx.
    /// </summary>
    public class AppResources
    {
        private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(AppResources));

        public static ResourceManager ResourceManager => _resourceManager;

        public static string Tracklog_GPSServiceNotRunning => _resourceManager.GetString(nameof(Tracklog_GPSServiceNotRunning));

        public static string WayPoint => _resourceManager.GetString(nameof(WayPoint));

        public static string Point => _resourceManager.GetString(nameof(Point));
        public static string InputName => _resourceManager.GetString(nameof(InputName));

        public static string NewGPXTitle => _resourceManager.GetString(nameof(NewGPXTitle));

        public static string OK => _resourceManager.GetString(nameof(OK));

        public static string Cancel => _resourceManager.GetString(nameof(Cancel));

        public static string NewGPX => _resourceManager.GetString(nameof(NewGPX));

        public static string AlertExistWPName => _resourceManager.GetString(nameof(AlertExistWPName));

        public static string AlertDupplicateLayer => _resourceManager.GetString(nameof(AlertDupplicateLayer));

        public static string ErrorOnFile => _resourceManager.GetString(nameof(ErrorOnFile));

        public static string CommonWarning => _resourceManager.GetString(nameof(CommonWarning));

        public static string AlertNoGPXFolder => _resourceManager.GetString(nameof(AlertNoGPXFolder));

        public static string AlertCreateFolder => _resourceManager.GetString(nameof(AlertCreateFolder));

        public static string GPXEditorInfotxt => _resourceManager.GetString(nameof(GPXEditorInfotxt));

        public static string SaveAs => _resourceManager.GetString(nameof(SaveAs));

        public static string SaveAsFolder => _resourceManager.GetString(nameof(SaveAsFolder));
        public static string Error => _resourceManager.GetString(nameof(Error));

        public static string PrintImageZoomMustBeManual => _resourceManager.GetString(nameof(PrintImageZoomMustBeManual));

        public static string GotoTitle => _resourceManager.GetString(nameof(GotoTitle));

        public static string MapsLoaded => _resourceManager.GetString(nameof(MapsLoaded));

        public static string MapPlace => _resourceManager.GetString(nameof(MapPlace));

        public static string FindTitle => _resourceManager.GetString(nameof(FindTitle));
    }
}
