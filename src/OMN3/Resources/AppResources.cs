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
    }
}
