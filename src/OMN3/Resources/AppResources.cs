/*
 * Exposes the app's localized strings as static properties, each looking up the resource whose key
 * is the property's own name through one shared ResourceManager. The lookup runs on every access
 * with the current UI culture, so a culture change shows in later reads. Nothing is cached here
 * beyond what ResourceManager itself keeps.
 */
using System.Resources;

namespace OMN3.Resources
{
    /// <summary>
    /// The app's strings, kept in AppResources.resx.
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// Built from the type, so it reads the resources named OMN3.Resources.AppResources in this
        /// assembly and its satellites. If none are found at all, a lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(AppResources));

        /// <summary>
        /// Exposes the same manager for lookups the properties do not cover, such as a key chosen
        /// at run time or a given CultureInfo.
        /// </summary>
        public static ResourceManager ResourceManager => _resourceManager;

        /// <summary>
        /// nameof ties the key to the property name. Renaming a property without renaming its
        /// resource entry makes it return null, which is what GetString gives for a missing key.
        /// </summary>
        public static string Tracklog_GPSServiceNotRunning => _resourceManager.GetString(nameof(Tracklog_GPSServiceNotRunning));

        public static string WayPoint => _resourceManager.GetString(nameof(WayPoint));

        public static string Point => _resourceManager.GetString(nameof(Point));
        public static string InputName => _resourceManager.GetString(nameof(InputName));

        public static string NewGPXTitle => _resourceManager.GetString(nameof(NewGPXTitle));

        public static string OK => _resourceManager.GetString(nameof(OK));

        public static string Cancel => _resourceManager.GetString(nameof(Cancel));

        public static string NewGPX => _resourceManager.GetString(nameof(NewGPX));

        public static string AlertExistWPName => _resourceManager.GetString(nameof(AlertExistWPName));

        /// <summary>
        /// The key is matched character for character with its resource entry, including case,
        /// since ResourceManager compares names case-sensitively by default.
        /// </summary>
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

        /// <summary>
        /// The text is returned as stored, with no trimming or substitution here.
        /// </summary>
        public static string MapsLoaded => _resourceManager.GetString(nameof(MapsLoaded));

        public static string MapPlace => _resourceManager.GetString(nameof(MapPlace));

        public static string FindTitle => _resourceManager.GetString(nameof(FindTitle));
        /// <summary>
        /// Each ETA string is looked up on its own, so a missing translation for one falls back to
        /// the parent or neutral resources while the others may still be localized.
        /// </summary>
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

        /// <summary>
        /// Inside this class, File names this property, so code added here that means
        /// System.IO.File must qualify it.
        /// </summary>
        public static string File => _resourceManager.GetString(nameof(File));

        public static string RebuildMapsLabel => _resourceManager.GetString(nameof(RebuildMapsLabel));

        public static string ASCGridStats => _resourceManager.GetString(nameof(ASCGridStats));

        public static string Streaming_label => _resourceManager.GetString(nameof(Streaming_label));

        public static string SRTMData => _resourceManager.GetString(nameof(SRTMData));

        public static string DownSampleLabel => _resourceManager.GetString(nameof(DownSampleLabel));

        public static string Download_Events => _resourceManager.GetString(nameof(Download_Events));

        public static string Test_Button => _resourceManager.GetString(nameof(Test_Button));

        public static string MapSearchPath => _resourceManager.GetString(nameof(MapSearchPath));

        public static string NewFolder => _resourceManager.GetString(nameof(NewFolder));

        public static string NewFolderTitle => _resourceManager.GetString(nameof(NewFolderTitle));

        public static string RenameTitle => _resourceManager.GetString(nameof(RenameTitle));

        public static string DeleteQuestion => _resourceManager.GetString(nameof(DeleteQuestion));

        public static string MoveTo => _resourceManager.GetString(nameof(MoveTo));

        public static string SyncNotAvailable => _resourceManager.GetString(nameof(SyncNotAvailable));

        public static string GPS_NoDevice => _resourceManager.GetString(nameof(GPS_NoDevice));

        /// <summary>
        /// Tracklog and Tracklog_GPSServiceNotRunning are distinct keys, and the underscore is part
        /// of the name.
        /// </summary>
        public static string Tracklog => _resourceManager.GetString(nameof(Tracklog));

        /// <summary>
        /// Adding a string takes both a resource entry and a property of the same name; the
        /// property alone reads null.
        /// </summary>
        public static string NewStyleTitle => _resourceManager.GetString(nameof(NewStyleTitle));

        public static string DefaultStyleKept => _resourceManager.GetString(nameof(DefaultStyleKept));

        public static string WpStyleManagerTitle => _resourceManager.GetString(nameof(WpStyleManagerTitle));

        public static string LineStyleManagerTitle => _resourceManager.GetString(nameof(LineStyleManagerTitle));

        public static string IconManagerTitle => _resourceManager.GetString(nameof(IconManagerTitle));

        public static string ChooseIconFolder => _resourceManager.GetString(nameof(ChooseIconFolder));

        public static string NotAnImage => _resourceManager.GetString(nameof(NotAnImage));

        /// <summary>
        /// If the resource text holds placeholders, callers must fill them; the property returns
        /// the text unformatted.
        /// </summary>
        public static string SyncingTable => _resourceManager.GetString(nameof(SyncingTable));

        public static string SyncFinished => _resourceManager.GetString(nameof(SyncFinished));

        /// <summary>
        /// Like every property here, it returns null rather than throwing when only its key is
        /// missing from the resources.
        /// </summary>
        public static string NoLinkSet => _resourceManager.GetString(nameof(NoLinkSet));
    }
}
