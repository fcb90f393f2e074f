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

        public static string WayPoint => _resourceManager.GetString(nameof(WayPoint));

        public static string Point => _resourceManager.GetString(nameof(Point));
    }
}
