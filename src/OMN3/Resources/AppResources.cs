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

        public static string ETATitle => _resourceManager.GetString(nameof(ETATitle));

        public static string ProfileLabel => _resourceManager.GetString(nameof(ProfileLabel));

        public static string ETALabel => _resourceManager.GetString(nameof(ETALabel));

        public static string ETARoadType => _resourceManager.GetString(nameof(ETARoadType));

        public static string ETAConstriction => _resourceManager.GetString(nameof(ETAConstriction));

        public static string ETATerrainConstraint => _resourceManager.GetString(nameof(ETATerrainConstraint));

        public static string ETACalfry => _resourceManager.GetString(nameof(ETACalfry));

        public static string ETAWButN => _resourceManager.GetString(nameof(ETAWButN));

        public static string GPSMarker => _resourceManager.GetString(nameof(GPSMarker));

        public static string DataSettings => _resourceManager.GetString(nameof(DataSettings));

        public static string DropZonLabel => _resourceManager.GetString(nameof(DropZonLabel));

        public static string DropLabel => _resourceManager.GetString(nameof(DropLabel));

        public static string CachedFileLabel => _resourceManager.GetString(nameof(CachedFileLabel));

        public static string Actions => _resourceManager.GetString(nameof(Actions));

        public static string File => _resourceManager.GetString(nameof(File));

        public static string RebuildMapsLabel => _resourceManager.GetString(nameof(RebuildMapsLabel));

        public static string ASCGridStats => _resourceManager.GetString(nameof(ASCGridStats));

        public static string Streaming_label => _resourceManager.GetString(nameof(Streaming_label));

        public static string SRTMData => _resourceManager.GetString(nameof(SRTMData));

        public static string DownSampleLabel => _resourceManager.GetString(nameof(DownSampleLabel));

        public static string Download_Events => _resourceManager.GetString(nameof(Download_Events));

        public static string Test_Button => _resourceManager.GetString(nameof(Test_Button));

        public static string MapSearchPath => _resourceManager.GetString(nameof(MapSearchPath));
    }
}
