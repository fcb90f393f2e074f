using OMN3.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.Util
{
    /// <summary>
    /// Static facade over one shared StaticSettingsXML instance. Almost every member writes
    /// straight through to that instance, so it must be assigned before any member is used. Most
    /// settings are write-only here.
    /// </summary>
    public class StaticSettings : BaseViewModel, omn3Functions.Shared.Suppot.Interfaces.IAppSettings
    {
        /// <summary>
        /// Single backing store for all static members. Every read or write goes through it, so a
        /// null value makes every member throw.
        /// </summary>
        private static OMN3.Models.StaticSettingsXML _staticSettingsXml = new OMN3.Models.StaticSettingsXML();

        /// <summary>
        /// Write-only. The value is stored on the shared settings object.
        /// </summary>
        public static OMN3.Models.MainWindowParameters MainWindowLogs { set => _staticSettingsXml.MainWindowLogs = value; }

        /// <summary>
        /// These two instance fields are separate from the shared settings object. Writing them has
        /// no effect on the static JustLocal or JustCloud results.
        /// </summary>
        private bool _localAndCloudFileManagement = true;
        private bool _localXorCloudFileManagement = false;

        public bool LocalFileManagement { set => _localAndCloudFileManagement = value; }

        public bool CloudFileManagement { set => _localAndCloudFileManagement = value; }

        /// <summary>
        /// public so can access from Standard project.
        /// </summary>
        public static bool JustLocalFileManagement
        {
            get
            {
                // True only when local is on, cloud is off and the combined mode is off. If all
                // three flags are false, both this and JustCloudFileManagement return false.
                return ((_staticSettingsXml.LocalFileManagement && !_staticSettingsXml.CloudFileManagement) && !_staticSettingsXml.LocalAndCloudFileManagement);
            }
        }

        public static bool JustCloudFileManagement
        {
            get
            {
                // Mirror of JustLocalFileManagement: cloud on, local off and the combined mode
                // off. The two can never both be true, because each needs the other's flag false.
                return ((!_staticSettingsXml.LocalFileManagement && _staticSettingsXml.CloudFileManagement) && !_staticSettingsXml.LocalAndCloudFileManagement);
            }
        }

        /// <summary>
        /// Unlike the two setters above, this instance setter writes to the shared static settings
        /// object, so it affects every instance and the JustLocal or JustCloud results.
        /// </summary>
        public bool LocalAndCloudFileManagement { set => _staticSettingsXml.LocalAndCloudFileManagement = value; }

        public bool LocalXorCloudFileManagement { set => _staticSettingsXml.LocalXorCloudFileManagement = value; }

        /// <summary>
        /// The Use flags are stored separately from the colours, so turning one off keeps the
        /// chosen colour for later.
        /// </summary>
        public static bool PrimaryHoverUse
        {
            get => _staticSettingsXml.PrimaryHoverUse;
            set => _staticSettingsXml.PrimaryHoverUse = value;
        }
        public static bool SelectedUse
        {
            set => _staticSettingsXml.SelectedUse = value;
        }
        public static bool SecondaryHoverUse
        {
            get => _staticSettingsXml.SecondaryHoverUse;
            set => _staticSettingsXml.SecondaryHoverUse = value;
        }
        public static bool EditUse
        {
            get => _staticSettingsXml.EditUse;
            set => _staticSettingsXml.EditUse = value;
        }
        public static SKColor PrimaryHoverSKColor { get => _staticSettingsXml.PrimaryHoverColor; }

        public static Color PrimaryHoverColor
        {
            // The Xamarin.Forms colour is converted to SKColor before it is stored, so the stored
            // value is what SkiaSharp drawing reads back through PrimaryHoverSKColor and the
            // channel getters.
            set => _staticSettingsXml.PrimaryHoverColor = value.ToSKColor();
        }
        /// <summary>
        /// The channel getters give the stored colour's bytes, each in the range 0 to 255.
        /// </summary>
        public static byte PrimaryHoverColorA { get => _staticSettingsXml.PrimaryHoverColor.Alpha; }
        public static byte PrimaryHoverColorR { get => _staticSettingsXml.PrimaryHoverColor.Red; }
        public static byte PrimaryHoverColorG { get => _staticSettingsXml.PrimaryHoverColor.Green; }
        public static byte PrimaryHoverColorB { get => _staticSettingsXml.PrimaryHoverColor.Blue; }
        public static SKColor SelectedSKColor { get => _staticSettingsXml.SelectedColor; }
        public static Color SelectedColor
        {
            set => _staticSettingsXml.SelectedColor = value.ToSKColor();
        }
        public static byte SelectedColorA { get => _staticSettingsXml.SelectedColor.Alpha; }
        public static byte SelectedColorR { get => _staticSettingsXml.SelectedColor.Red; }
        public static byte SelectedColorG { get => _staticSettingsXml.SelectedColor.Green; }
        public static byte SelectedColorB { get => _staticSettingsXml.SelectedColor.Blue; }
        public static SKColor SecondaryHoverSKColor { get => _staticSettingsXml.SecondaryHoverColor; }
        public static Color SecondaryHoverColor
        {
            set => _staticSettingsXml.SecondaryHoverColor = value.ToSKColor();
        }
        public static byte SecondaryHoverColorA { get => _staticSettingsXml.SecondaryHoverColor.Alpha; }
        public static byte SecondaryHoverColorR { get => _staticSettingsXml.SecondaryHoverColor.Red; }
        public static byte SecondaryHoverColorG { get => _staticSettingsXml.SecondaryHoverColor.Green; }
        public static byte SecondaryHoverColorB { get => _staticSettingsXml.SecondaryHoverColor.Blue; }
        /// <summary>
        /// The GPS indicator has two colours, C and R, each stored as an SKColor and set through a
        /// Forms Color.
        /// </summary>
        public static SKColor GpsIconCSkColor { get => _staticSettingsXml.GpsIconC; }
        public static Color GpsIconC
        {
            set => _staticSettingsXml.GpsIconC = value.ToSKColor();
        }
        public static SKColor GpsIconRSkColor { get => _staticSettingsXml.GpsIconR; }
        public static Color GpsIconR
        {
            set => _staticSettingsXml.GpsIconR = value.ToSKColor();
        }
        public static SKColor EditSKColor { get => _staticSettingsXml.EditColor; }
        public static Color EditColor
        {
            set => _staticSettingsXml.EditColor = value.ToSKColor();
        }

        /// <summary>
        /// Refresh the colors across the static settings
        /// </summary>
        private static void Refresh()
        {
            // Each colour is rebuilt from its own channel getters. The SKColor constructor takes
            // red, green, blue, alpha in that order, while the getters are listed alpha first, so
            // the arguments must stay in this order or the channels get swapped.
            _staticSettingsXml.PrimaryHoverColor = new SKColor(OMN3.Util.StaticSettings.PrimaryHoverColorR, OMN3.Util.StaticSettings.PrimaryHoverColorG, OMN3.Util.StaticSettings.PrimaryHoverColorB, OMN3.Util.StaticSettings.PrimaryHoverColorA);
            _staticSettingsXml.SelectedColor = new SKColor(OMN3.Util.StaticSettings.SelectedColorR, OMN3.Util.StaticSettings.SelectedColorG, OMN3.Util.StaticSettings.SelectedColorB, OMN3.Util.StaticSettings.SelectedColorA);
            _staticSettingsXml.SecondaryHoverColor = new SKColor(OMN3.Util.StaticSettings.SecondaryHoverColorR, OMN3.Util.StaticSettings.SecondaryHoverColorG, OMN3.Util.StaticSettings.SecondaryHoverColorB, OMN3.Util.StaticSettings.SecondaryHoverColorA);

            // The GPS and edit colours are rebuilt from their SKColor getters channel by channel,
            // in the same red, green, blue, alpha order as the highlight colours above.
            _staticSettingsXml.GpsIconC = new SKColor(OMN3.Util.StaticSettings.GpsIconCSkColor.Red, OMN3.Util.StaticSettings.GpsIconCSkColor.Green, OMN3.Util.StaticSettings.GpsIconCSkColor.Blue, OMN3.Util.StaticSettings.GpsIconCSkColor.Alpha);
            _staticSettingsXml.GpsIconR = new SKColor(OMN3.Util.StaticSettings.GpsIconRSkColor.Red, OMN3.Util.StaticSettings.GpsIconRSkColor.Green, OMN3.Util.StaticSettings.GpsIconRSkColor.Blue, OMN3.Util.StaticSettings.GpsIconRSkColor.Alpha);

            _staticSettingsXml.EditColor = new SKColor(OMN3.Util.StaticSettings.EditSKColor.Red, EditSKColor.Green, EditSKColor.Blue, EditSKColor.Alpha);
            // The string copies of the distance unit, datum and height unit are taken from the
            // enum values at this point. If an enum changes later, its string stays stale until
            // this runs again.
            _staticSettingsXml.DistanceUnitString = _staticSettingsXml.DistanceUnit.ToString();
            _staticSettingsXml.DatumString = _staticSettingsXml.SelectedGPDatum.ToString();
            _staticSettingsXml.HeightUnitString = _staticSettingsXml.HeightUnit.ToString();

        }

        /// <summary>
        /// The default location for the map if nothing from a previous session
        /// </summary>
        public static OMN3.Map.Location MapLocation { set => _staticSettingsXml.MapLocation = value; }

        /// <summary>
        /// Direct connector for local network file management
        /// </summary>
        public static bool LocalFileManagementStatic { set => _staticSettingsXml.LocalFileManagement = value; }
        /// <summary>
        /// Direct connector for cloud file management
        /// </summary>
        public static bool CloudFileManagementStatic { set => _staticSettingsXml.CloudFileManagement = value; }

        /// <summary>
        /// Show symbol distances in miles and feet or kilometres and metres
        /// </summary>
        public static bool UnitsDistanceImperial
        {
            set
            {
                _staticSettingsXml.UIDUnits.UnitsDistanceImperial = value;
                // Both the imperial flag and the derived distance unit are set from one value, so
                // the two stay consistent. Setting DistanceUnit directly only writes
                // UIDUnits.DistanceUnit and does not update this flag.
                _staticSettingsXml.DistanceUnit = OMN2.Processing.Functions.DistanceUnit(value);
                DistanceUnit = _staticSettingsXml.DistanceUnit;
            }
        }


        /// <summary>
        /// Stores only the inverted flag. The distance unit is not changed here.
        /// </summary>
        public static bool UnitsDistanceImperialInverted { set => _staticSettingsXml.UIDUnits.UnitsDistanceImperialInverted = value; }

        /// <summary>
        /// Show symbol heights in feet or metres
        /// </summary>
        public static bool UnitsHeightImperial
        {
            set
            {
                _staticSettingsXml.UIDUnits.UnitsHeightImperial = value;
                // True maps to feet and false to metres. The unit is written next to the flag so
                // both always agree after this setter.
                _staticSettingsXml.HeightUnit = value ? ALVATIA.Grids.GPs.GPHeightUnit.Foot : ALVATIA.Grids.GPs.GPHeightUnit.Metre;
                HeightUnit = _staticSettingsXml.HeightUnit;
            }
        }

        /// <summary>
        /// Stores only the inverted flag. The height unit is not changed here.
        /// </summary>
        public static bool UnitsHeightImperialInverted { set => _staticSettingsXml.UIDUnits.UnitsHeightImperialInverted = value; }

        /// <summary>
        /// Supported orientation
        /// </summary>
        public static string SupportedOrientation { get => _staticSettingsXml.SupportedOrientation; set => _staticSettingsXml.SupportedOrientation = value; }

        /// <summary>
        /// Standard rows in the stats bar
        /// </summary>
        public static int StandardStatsBarRows { get => _staticSettingsXml.StandardStatsBarRows; set => _staticSettingsXml.StandardStatsBarRows = value; }

        /// <summary>
        /// Extended rows in the stats bar
        /// </summary>
        public static int ExtendedStatsBarRows { get => _staticSettingsXml.ExtendedStatsBarRows; set => _staticSettingsXml.ExtendedStatsBarRows = value; }

        /// <summary>
        /// gps icon name
        /// </summary>
        public static string GpsIcon { get => _staticSettingsXml.GpsIcon; set => _staticSettingsXml.GpsIcon = value; }

        /// <summary>
        /// gps icon size
        /// </summary>
        public static int GpsIconSize { get => _staticSettingsXml.GpsIconSize; set => _staticSettingsXml.GpsIconSize = value; }

        /// <summary>
        /// should use the icon indicator, if not the colors are used
        /// </summary>
        public static bool GpsUseIcon { get => _staticSettingsXml.GpsUseIcon; set => _staticSettingsXml.GpsUseIcon = value; }

        /// <summary>
        /// The name of the estiamted time profile to use when working out the estimated time
        /// </summary>
        public static string SelectedEstimatedTimeProfile { get => _staticSettingsXml.SelectedEstimatedTimeProfile; set => _staticSettingsXml.SelectedEstimatedTimeProfile = value; }

        /// <summary>
        /// GPS line thickness
        /// </summary>
        public static int GpsIconRThickness { set => _staticSettingsXml.GpsIconRThickness = value; }

        /// <summary>
        /// metres threshold from gps indicator arrow for showing the left or right informational text box
        /// </summary>
        public static int GpsMetres { get => _staticSettingsXml.GpsMetres; set => _staticSettingsXml.GpsMetres = value; }

        /// <summary>
        /// seconds threshold at 0 speed from gps indicator arrow for showing the left or right informational text box
        /// </summary>
        public static int GpsSeconds { get => _staticSettingsXml.GpsSeconds; set => _staticSettingsXml.GpsSeconds = value; }

        /// <summary>
        /// Folder for storing logged gps tracks
        /// </summary>
        public static string GpsBaseFolder { set => _staticSettingsXml.GpsBaseFolder = value; }

        /// <summary>
        /// Remember password or not.
        /// </summary>
        public static TelreTra.DataObject.Credential Credentials { set => _staticSettingsXml.Credentials = value; }


        /// <summary>
        /// Force sync if ApiUser id is 0 on calling VersionsOfTables
        /// </summary>
        public static bool ForceSync { set => _staticSettingsXml.ForceSync = value; }

        /// <summary>
        /// Background brightness where the foreground icons change from dark to white
        /// </summary>
        public static double ForegroundColourWhiteBrightnessThreshold { set => _staticSettingsXml.ForegroundColourWhiteBrightnessThreshold = value; }
        /// <summary>
        /// Background transparency where the foreground icons change from dark to white
        /// </summary>
        public static double ForegroundColourWhiteTransparencyThreshold { set => _staticSettingsXml.ForegroundColourWhiteTransparencyThreshold = value; }
        /// <summary>
        /// Zoom limit where the icon sizes start scaling to allow users to see detail after zooming out
        /// </summary>
        public static double MinZoomFactor { set => _staticSettingsXml.MinZoomFactor = value; }
        /// <summary>
        /// zoom on the map data where the icon sizes start scaling to allow users to see detail after zooming out
        /// </summary>
        public static bool ScaleDataOnMap { set => _staticSettingsXml.ScaleDataOnMap = value; }

        /// <summary>
        /// detailed settings for the default wp icon
        /// </summary>
        public static string DefaultWpIcon { get => _staticSettingsXml.DefaultWpIcon; set => _staticSettingsXml.DefaultWpIcon = value; }

        /// <summary>
        /// detailed settings for the default rt icon
        /// </summary>
        public static string DefaultRtIcon { get => _staticSettingsXml.DefaultRtIcon; set => _staticSettingsXml.DefaultRtIcon = value; }

        /// <summary>
        /// detailed settings for the default tk icon
        /// </summary>
        public static string DefaultTkIcon { get => _staticSettingsXml.DefaultTkIcon; set => _staticSettingsXml.DefaultTkIcon = value; }

        /// <summary>
        /// email address or UID of the user account
        /// </summary>
        public static string Email { get => _staticSettingsXml.Email; set => _staticSettingsXml.Email = value; }
        /// <summary>
        /// Password
        /// </summary>
        public static string Password { set => _staticSettingsXml.Password = value; }
        /// <summary>
        /// User id
        /// </summary>
        public static long UserId { set => _staticSettingsXml.UserId = value; }

        /// <summary>
        /// True if the static settings are currently valid
        /// </summary>
        public static bool IsLoggedIn { get => _staticSettingsXml.IsLoggedIn(); }


        /// <summary>
        /// True if there were no error the last time sync tried to run? True if everything is good so a sync can be performed.
        /// </summary>
        public static bool GoodSync { set => _staticSettingsXml.GoodSync = value; }

        public static bool AutoSave { set => _staticSettingsXml.AutoSave = value; }

        public static int DbVersion { set => _staticSettingsXml.DbVersion = value; }

        public static bool LocalNetworkUsePkgs { set => _staticSettingsXml.LocalNetwork.UsePkgs = value; }

        public static string LocalNetworkPkgsDir { set => _staticSettingsXml.LocalNetwork.PkgsDir = value; }

        public static bool LocalNetworkSaveToPkgsDir { set => _staticSettingsXml.LocalNetwork.SaveToPkgsDir = value; }

        public static string PackagesFolder { set => _staticSettingsXml.PackagesFolder = value; }
        /// <summary>
        /// The current default zoom setting. This is updated on change of zoom
        /// </summary>
        public static double Zoom { set => _staticSettingsXml.Zoom = value; }

        public static bool GPXOMN1StripExtension { set => _staticSettingsXml.GPXOMN1StripExtension = value; }

        /// <summary>
        /// Streaming on/off setting
        /// </summary>
        public static bool StreamingEnabled { get => _staticSettingsXml.StreamingEnabled; set => _staticSettingsXml.StreamingEnabled = value; }

        /// <summary>
        /// Streaming on wifi only setting
        /// </summary>
        public static bool StreamingOnWiFiOnly { set => _staticSettingsXml.StreamingOnWifiOnly = value; }

        /// <summary>
        /// Show grid lines
        /// </summary>
        public static bool GridLines { set => _staticSettingsXml.GridLines = value; }

        /// <summary>
        /// Show grid numbers
        /// </summary>
        public static bool GridNumbers { set => _staticSettingsXml.GridNumbers = value; }

        /// <summary>
        /// The window flags below are stored one per window on the shared settings object.
        /// </summary>
        public static bool WinDeOsx { set => _staticSettingsXml.WinDeOsx = value; }

        public static bool WinGmOsx { set => _staticSettingsXml.WinGmOsx = value; }

        public static bool WinFindOsx { set => _staticSettingsXml.WinFindOsx = value; }

        public static bool WinMyMapsOsx { set => _staticSettingsXml.WinMyMapsOsx = value; }

        public static bool WinPrintOsx { set => _staticSettingsXml.WinPrintOsx = value; }

        public static bool WinSettingsOsx { set => _staticSettingsXml.WinSettingsOsx = value; }

        public static bool WinStylesLinesOsx { set => _staticSettingsXml.WinStylesLinesOsx = value; }

        public static bool WinStylesWpOsx { set => _staticSettingsXml.WinStylesWpOsx = value; }

        public static bool WinIconManagerOsx { set => _staticSettingsXml.WinIconManagerOsx = value; }

        public static bool WinEditOsx { set => _staticSettingsXml.WinEditOsx = value; }

        /// <summary>
        /// Show the grab handle over the track point update location for easier editing
        /// </summary>
        public static bool GrabHandle { get => _staticSettingsXml.GrabHandle; set => _staticSettingsXml.GrabHandle = value; }

        /// <summary>
        /// Although named as an offset, this is a bool flag.
        /// </summary>
        public static bool GrabHandleOffSetX { set => _staticSettingsXml.GrabHandleOffSetX = value; }

        public static bool GrabHandleOffSetY { set => _staticSettingsXml.GrabHandleOffSetY = value; }

        /// <summary>
        /// The default style Id to use for the current wp/icon
        /// </summary>
        public static string DefaultWpIconStyle { set => _staticSettingsXml.DefaultWpIconStyle = value; }
        /// <summary>
        /// The default style Id to use for the current rt icon
        /// </summary>
        public static string DefaultRtPtIconStyle { set => _staticSettingsXml.DefaultRtPtIconStyle = value; }
        /// <summary>
        /// The default style Id to use for the current rt line
        /// </summary>
        public static string DefaultRtLineStyle { set => _staticSettingsXml.DefaultRtLineStyle = value; }
        /// <summary>
        /// The default style Id to use for the current tk icon
        /// </summary>
        public static string DefaultTkIconStyle { set => _staticSettingsXml.DefaultTkIconStyle = value; }
        /// <summary>
        /// The default style Id to use for the current tk line
        /// </summary>
        public static string DefaultTkLineStyle { set => _staticSettingsXml.DefaultTkLineStyle = value; }
        /// <summary>
        /// Add accurary to a tk comment on editing so people don't think that we've screwed up on modifying the location of a segment
        /// </summary>
        public static bool AddAccuracyToTrackPointComment { set => _staticSettingsXml.AddAccuracyToTrackPointComment = value; }
        public static bool ProtectedEdit { get => _staticSettingsXml.ProtectedEdit; set => _staticSettingsXml.ProtectedEdit = value; }
        /// <summary>
        /// Use the grab handle only in edit mode and change the drag behaviour
        /// </summary>
        public static bool GrabHandleEditOnly { get => _staticSettingsXml.GrabHandleEditOnly; set => _staticSettingsXml.GrabHandleEditOnly = value; }
        /// <summary>
        /// Stored as a string, with no format check applied here.
        /// </summary>
        public static string GUID { set => _staticSettingsXml.GUID = value; }

        public static bool OsgbUseSpaces { set => _staticSettingsXml.OSGBUseSpaces = value; }

        /// <summary>
        /// Changing the datum does not update DatumString until Refresh or
        /// ResetDefaultColourSettings runs.
        /// </summary>
        public static ALVATIA.Grids.GPs.GPDatum Datum { set => _staticSettingsXml.SelectedGPDatum = value; }

        /// <summary>
        /// Writes UIDUnits.DistanceUnit, which is a different field from the DistanceUnit that
        /// Refresh turns into a string.
        /// </summary>
        public static ALVATIA.Grids.GDDistanceUnit DistanceUnit { get => _staticSettingsXml.UIDUnits.DistanceUnit; set => _staticSettingsXml.UIDUnits.DistanceUnit = value; }

        /// <summary>
        /// Writes UIDUnits.HeightUnit, not the HeightUnit field that UnitsHeightImperial sets.
        /// </summary>
        public static ALVATIA.Grids.GPs.GPHeightUnit HeightUnit { get => _staticSettingsXml.UIDUnits.HeightUnit; set => _staticSettingsXml.UIDUnits.HeightUnit = value; }

        /// <summary>
        /// Stored in the underscore-suffixed field of the shared settings object.
        /// </summary>
        public static int OsgbPrecision { get => _staticSettingsXml.OsgbPrecision_; set => _staticSettingsXml.OsgbPrecision_ = value; }

        public static bool OsgbUsePrefixLetters { set => _staticSettingsXml.OsgbUsePrefixLetter = value; }

        public static int UtmPrecision { set => _staticSettingsXml.UtmPrecision_ = value; }

        public static int Lambert93Precision { set => _staticSettingsXml.Lambert93Precision_ = value; }

        /// <summary>
        /// distance away from trackpoint to consider if it holds information (because the sumbols only use WGS84)
        /// </summary>
        public static double MarkersDistance { set => _staticSettingsXml.MarkersDistance = value; }

        /// <summary>
        /// Only show a marker for the active trackpointltiple trackpoints so only one consecutive marker is displayed in the list
        /// </summary>
        public static bool MarkersShowOnlyOne { set => _staticSettingsXml.MarkersShowOnlyOne = value; }

        /// <summary>
        /// show the height profile in the stats bar items
        /// </summary>
        public static int RouteProfileHeight { set => _staticSettingsXml.RouteProfileHeight = value; }

        /// <summary>
        /// decimal places for latlon component in eastings and northings
        /// </summary>
        public static int IngPrecision { set => _staticSettingsXml.IngPrecision_ = value; }

        /// <summary>
        /// flag to show letter from latlon
        /// </summary>
        public static bool IngUsePrefixLetter
        {
            set => _staticSettingsXml.IngUsePrefixLetter = value;
        }

        public static bool IngUseSpaces
        {
            set => _staticSettingsXml.IngUseSpaces = value;
        }

        /// <summary>
        /// The array is stored as given. Column visibility, position and width are kept in three
        /// separate arrays, so they are presumably indexed by column in parallel; keep their
        /// lengths in step when changing one.
        /// </summary>
        public static bool[] ColVisible { set => _staticSettingsXml.ColVisible = value; }

        public static string[] ColPosition { set => _staticSettingsXml.ColPosition = value; }

        public static int[] ColWidth { set => _staticSettingsXml.ColWidth = value; }

        public static string[] StatsItems { set => _staticSettingsXml.StatsItems = value; }

        public static int StatsViewState { set => _staticSettingsXml.StatsViewState = value; }

        public static bool StatsViewMinimized { set => _staticSettingsXml.StatsViewMinimized = value; }

        public static string OMNDir { set => _staticSettingsXml.OMNDir = value; }

        public static string ServerFolder { set => _staticSettingsXml.ServerFolder = value; }

        public static string UserFolder { set => _staticSettingsXml.UserFolder = value; }

        public static string GazetteersFolder { set => _staticSettingsXml.GazetteersFolder = value; }

        public static string MyMaps { set => _staticSettingsXml.MyMaps = value; }

        public static bool DontShowDownloadAlert { set => _staticSettingsXml.DontShowDownloadAlert = value; }

        /// <summary>
        /// Sync folder path
        /// </summary>
        public static string UsersSyncFolder_GPX { get => _staticSettingsXml.UsersSyncFolder_GPX; set => _staticSettingsXml.UsersSyncFolder_GPX = value; }

        public static bool ValidUserId
        {
            get
            {
                // Only a strictly positive id counts as valid, so both zero and any negative value
                // read as no signed-in user.
                return _staticSettingsXml.UserId > 0;
            }
        }
        public static string LongUserId
        {
            get
            {
                // Formats the id as a twenty digit, zero padded string so every id has the same
                // length, e.g. 42 gives eighteen zeros followed by 42. Twenty digits are enough
                // for any positive long, whose largest value has nineteen digits.
                return _staticSettingsXml.UserId.ToString("D20");
            }
        }

        public static bool ValidCredentials
        {
            get
            {
                // Delegates to the stored credential. This requires Credentials to have been
                // assigned.
                return _staticSettingsXml.Credentials.IsValid();
            }
        }

        public static string MapDataPath
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Puts the units, the colours and their use, the GPS marker and the estimated-time profile
        /// back to their defaults.
        /// </summary>
        public static void ResetSelections()
        {
            UnitsDistanceImperial = false;
            UnitsHeightImperial = false;
            ResetDefaultColourSettings();
            PrimaryHoverUse = SelectedUse = SecondaryHoverUse = EditUse = true;
            GpsUseIcon = false;
            GpsIcon = "";
            GpsIconSize = GpsSeconds = GpsMetres = 0;
            SelectedEstimatedTimeProfile = "[Quick Estimate]";
        }

        /// <summary>
        /// Run this to restore the standard colours - Added for people who set hover colours to green and selected to yellow and can't see the hover anymore...
        /// </summary>
        public static void ResetDefaultColourSettings()
        {
            // The defaults are stored as SKColor values, with the arguments in red, green, blue,
            // alpha order. The highlight colours use alpha 102 out of 255, about 40% opaque, so
            // the map shows through them. The GPS R and edit colours use alpha 255 and are drawn
            // fully opaque.
            _staticSettingsXml.PrimaryHoverColor = new SKColor(255, 255, 0, 102);
            // The selected colour default differs from both hover defaults, so a hovered item
            // stays visible against a selected one.
            _staticSettingsXml.SelectedColor = new SKColor(0, 255, 255, 102);
            _staticSettingsXml.SecondaryHoverColor = new SKColor(255, 255, 0, 102);
            _staticSettingsXml.GpsIconC = new SKColor(64, 255, 0, 102);
            _staticSettingsXml.GpsIconR = new SKColor(255, 0, 0, 255);
            _staticSettingsXml.EditColor = new SKColor(210, 237, 5, 255);
            // The unit and datum strings are refreshed here too, in the same way as in Refresh, so
            // a reset leaves them matching the enums. The units and datum themselves are not
            // changed by a reset.
            _staticSettingsXml.DistanceUnitString = _staticSettingsXml.DistanceUnit.ToString();
            _staticSettingsXml.DatumString = _staticSettingsXml.SelectedGPDatum.ToString();
            _staticSettingsXml.HeightUnitString = _staticSettingsXml.HeightUnit.ToString();
        }
    }
}
