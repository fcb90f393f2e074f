/*
 * Holds the program's persistent settings as properties, each of which reads or writes its own
 * Preferences entry through PreferenceStore. Nothing is cached in the object, so a value that was
 * set is read back after a restart. Keys are "StaticSettings." plus the property name. The nested
 * UnitSettings and LocalNetworkSettings groups add their own segment to that prefix, so properties
 * with the same name never share a key. Getters return the given default until a value has been
 * set, and IsLoggedIn combines three of the stored values.
 */
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using OMN3.Map;
using SkiaSharp;
using TelreTra.DataObject;

namespace OMN3.Models
{
    /// <summary>
    /// The program's settings behind StaticSettings, each kept in Preferences, so a value set is
    /// there again after a restart.
    /// </summary>
    public class StaticSettingsXML : PreferenceStore
    {
        /// <summary>
        /// This prefix makes Zoom's key "StaticSettings.Zoom". Changing the prefix, or renaming a
        /// property, moves the key, and earlier values then read as the defaults.
        /// </summary>
        public StaticSettingsXML() : base("StaticSettings.")
        {
        }

        /// <summary>
        /// Reference-type settings come back as a new deserialized object on every read, so a
        /// change to a member of the returned object is not kept; set the whole value back to store
        /// it.
        /// </summary>
        public MainWindowParameters MainWindowLogs { get => Get(new MainWindowParameters()); set => Set(value); }
        /// <summary>
        /// Defaults are evaluated on every read and are never written, so changing a default here
        /// also changes what users without a stored value see. A fresh install reads true here and
        /// false for the three cloud options below.
        /// </summary>
        public bool LocalFileManagement { get => Get(true); set => Set(value); }
        public bool CloudFileManagement { get => Get(false); set => Set(value); }
        public bool LocalAndCloudFileManagement { get => Get(false); set => Set(value); }
        public bool LocalXorCloudFileManagement { get => Get(false); set => Set(value); }
        /// <summary>
        /// Alongside LocalFileManagement, these four switches are the only bool settings that
        /// default to true.
        /// </summary>
        public bool PrimaryHoverUse { get => Get(true); set => Set(value); }
        public bool SelectedUse { get => Get(true); set => Set(value); }
        public bool SecondaryHoverUse { get => Get(true); set => Set(value); }
        public bool EditUse { get => Get(true); set => Set(value); }
        /// <summary>
        /// Colour settings go through GetColor and SetColor, so they are stored as one packed ARGB
        /// number, not channel by channel.
        /// </summary>
        public SKColor PrimaryHoverColor { get => GetColor(new SKColor(255, 255, 0, 102)); set => SetColor(value); }
        public SKColor SelectedColor { get => GetColor(new SKColor(0, 255, 255, 102)); set => SetColor(value); }
        public SKColor SecondaryHoverColor { get => GetColor(new SKColor(255, 255, 0, 102)); set => SetColor(value); }
        /// <summary>
        /// The hover and selection colours and GpsIconC use alpha 102, while GpsIconR and EditColor
        /// default to alpha 255.
        /// </summary>
        public SKColor GpsIconC { get => GetColor(new SKColor(64, 255, 0, 102)); set => SetColor(value); }
        public SKColor GpsIconR { get => GetColor(new SKColor(255, 0, 0, 255)); set => SetColor(value); }
        public SKColor EditColor { get => GetColor(new SKColor(210, 237, 5, 255)); set => SetColor(value); }
        /// <summary>
        /// String settings default to the empty string, except SelectedEstimatedTimeProfile.
        /// </summary>
        public string DistanceUnitString { get => Get(""); set => Set(value); }
        public string DatumString { get => Get(""); set => Set(value); }
        public string HeightUnitString { get => Get(""); set => Set(value); }
        /// <summary>
        /// The top-level DistanceUnit and HeightUnit are separate entries from those of UIDUnits,
        /// which live under the longer prefix, so setting one does not change the other.
        /// </summary>
        public GDDistanceUnit DistanceUnit { get => Get(GDDistanceUnit.Kilometres); set => Set(value); }
        public GPDatum SelectedGPDatum { get => Get(GPDatum.nWGS84); set => Set(value); }
        public GPHeightUnit HeightUnit { get => Get(GPHeightUnit.Metre); set => Set(value); }
        /// <summary>
        /// Stored as the JSON form of the Location; a new Location is returned when nothing has
        /// been set.
        /// </summary>
        public Location MapLocation { get => Get(new Location()); set => Set(value); }
        public string SupportedOrientation { get => Get(""); set => Set(value); }
        /// <summary>
        /// StandardStatsBarRows and ExtendedStatsBarRows are the only integer settings with a
        /// non-zero default, 1 and 2.
        /// </summary>
        public int StandardStatsBarRows { get => Get(1); set => Set(value); }
        public int ExtendedStatsBarRows { get => Get(2); set => Set(value); }
        public string GpsIcon { get => Get(""); set => Set(value); }
        public int GpsIconSize { get => Get(0); set => Set(value); }
        public bool GpsUseIcon { get => Get(false); set => Set(value); }
        /// <summary>
        /// Until a profile is chosen, this reads as the text "[Quick Estimate]".
        /// </summary>
        public string SelectedEstimatedTimeProfile { get => Get("[Quick Estimate]"); set => Set(value); }
        public int GpsIconRThickness { get => Get(0); set => Set(value); }
        public int GpsMetres { get => Get(0); set => Set(value); }
        public int GpsSeconds { get => Get(0); set => Set(value); }
        public string GpsBaseFolder { get => Get(""); set => Set(value); }
        /// <summary>
        /// Read again from Preferences at each access, so IsLoggedIn deserializes it twice.
        /// </summary>
        public Credential Credentials { get => Get(new Credential()); set => Set(value); }
        public bool ForceSync { get => Get(false); set => Set(value); }
        /// <summary>
        /// Reads 0 on a fresh install, like the other numeric settings here that have no other
        /// default given.
        /// </summary>
        public double ForegroundColourWhiteBrightnessThreshold { get => Get(0); set => Set(value); }
        public double ForegroundColourWhiteTransparencyThreshold { get => Get(0); set => Set(value); }
        public double MinZoomFactor { get => Get(0); set => Set(value); }
        public bool ScaleDataOnMap { get => Get(false); set => Set(value); }
        public string DefaultWpIcon { get => Get(""); set => Set(value); }
        public string DefaultRtIcon { get => Get(""); set => Set(value); }
        public string DefaultTkIcon { get => Get(""); set => Set(value); }
        public string Email { get => Get(""); set => Set(value); }
        public string Password { get => Get(""); set => Set(value); }
        /// <summary>
        /// Zero until set; IsLoggedIn counts only values above zero as a signed-in user.
        /// </summary>
        public long UserId { get => Get(0); set => Set(value); }
        public bool GoodSync { get => Get(false); set => Set(value); }
        public bool AutoSave { get => Get(false); set => Set(value); }
        public int DbVersion { get => Get(0); set => Set(value); }
        public string PackagesFolder { get => Get(""); set => Set(value); }
        public double Zoom { get => Get(0); set => Set(value); }
        public bool GPXOMN1StripExtension { get => Get(false); set => Set(value); }
        public bool StreamingEnabled { get => Get(false); set => Set(value); }
        public bool StreamingOnWifiOnly { get => Get(false); set => Set(value); }
        public bool GridLines { get => Get(false); set => Set(value); }
        public bool GridNumbers { get => Get(false); set => Set(value); }
        public bool WinDeOsx { get => Get(false); set => Set(value); }
        public bool WinGmOsx { get => Get(false); set => Set(value); }
        public bool WinFindOsx { get => Get(false); set => Set(value); }
        public bool WinMyMapsOsx { get => Get(false); set => Set(value); }
        public bool WinPrintOsx { get => Get(false); set => Set(value); }
        public bool WinSettingsOsx { get => Get(false); set => Set(value); }
        public bool WinStylesLinesOsx { get => Get(false); set => Set(value); }
        public bool WinStylesWpOsx { get => Get(false); set => Set(value); }
        public bool WinIconManagerOsx { get => Get(false); set => Set(value); }
        public bool WinEditOsx { get => Get(false); set => Set(value); }
        public bool GrabHandle { get => Get(false); set => Set(value); }
        public bool GrabHandleOffSetX { get => Get(false); set => Set(value); }
        public bool GrabHandleOffSetY { get => Get(false); set => Set(value); }
        public string DefaultWpIconStyle { get => Get(""); set => Set(value); }
        public string DefaultRtPtIconStyle { get => Get(""); set => Set(value); }
        public string DefaultRtLineStyle { get => Get(""); set => Set(value); }
        public string DefaultTkIconStyle { get => Get(""); set => Set(value); }
        public string DefaultTkLineStyle { get => Get(""); set => Set(value); }
        public bool AddAccuracyToTrackPointComment { get => Get(false); set => Set(value); }
        public bool ProtectedEdit { get => Get(false); set => Set(value); }
        public bool GrabHandleEditOnly { get => Get(false); set => Set(value); }
        public string GUID { get => Get(""); set => Set(value); }
        public bool OSGBUseSpaces { get => Get(false); set => Set(value); }
        public int OsgbPrecision_ { get => Get(0); set => Set(value); }
        public bool OsgbUsePrefixLetter { get => Get(false); set => Set(value); }
        public int UtmPrecision_ { get => Get(0); set => Set(value); }
        public int Lambert93Precision_ { get => Get(0); set => Set(value); }
        public double MarkersDistance { get => Get(0); set => Set(value); }
        public bool MarkersShowOnlyOne { get => Get(false); set => Set(value); }
        public int RouteProfileHeight { get => Get(0); set => Set(value); }
        public int IngPrecision_ { get => Get(0); set => Set(value); }
        public bool IngUsePrefixLetter { get => Get(false); set => Set(value); }
        public bool IngUseSpaces { get => Get(false); set => Set(value); }
        /// <summary>
        /// Array settings are replaced as a whole: assigning an element of the returned array
        /// changes only that copy. Until a value is set, the default is an empty array.
        /// </summary>
        public bool[] ColVisible { get => Get(new bool[0]); set => Set(value); }
        public string[] ColPosition { get => Get(new string[0]); set => Set(value); }
        public int[] ColWidth { get => Get(new int[0]); set => Set(value); }
        public string[] StatsItems { get => Get(new string[0]); set => Set(value); }
        public int StatsViewState { get => Get(0); set => Set(value); }
        public bool StatsViewMinimized { get => Get(false); set => Set(value); }
        public string OMNDir { get => Get(""); set => Set(value); }
        public string ServerFolder { get => Get(""); set => Set(value); }
        public string UserFolder { get => Get(""); set => Set(value); }
        public string GazetteersFolder { get => Get(""); set => Set(value); }
        public string MyMaps { get => Get(""); set => Set(value); }
        public bool DontShowDownloadAlert { get => Get(false); set => Set(value); }
        public string UsersSyncFolder_GPX { get => Get(""); set => Set(value); }

        /// <summary>
        /// Created once for each StaticSettingsXML. Its properties still read Preferences at each
        /// access, under "StaticSettings.UIDUnits.".
        /// </summary>
        public UnitSettings UIDUnits { get; } = new UnitSettings();
        /// <summary>
        /// Keys here take the form "StaticSettings.LocalNetwork.PkgsDir".
        /// </summary>
        public LocalNetworkSettings LocalNetwork { get; } = new LocalNetworkSettings();

        /// <summary>
        /// True when a user id is kept with credentials that can sign in.
        /// </summary>
        public bool IsLoggedIn()
        {
            // UserId is checked first, so when no id is stored the credentials are not read.
            // Credentials is non-null unless null was stored, since the default is a new
            // Credential.
            return UserId > 0 && Credentials != null && Credentials.IsValid();
        }

        public class UnitSettings : PreferenceStore
        {
            /// <summary>
            /// With this prefix, UnitsDistanceImperial is kept under
            /// "StaticSettings.UIDUnits.UnitsDistanceImperial".
            /// </summary>
            public UnitSettings() : base("StaticSettings.UIDUnits.")
            {
            }

            public bool UnitsDistanceImperial { get => Get(false); set => Set(value); }
            public bool UnitsDistanceImperialInverted { get => Get(false); set => Set(value); }
            public bool UnitsHeightImperial { get => Get(false); set => Set(value); }
            public bool UnitsHeightImperialInverted { get => Get(false); set => Set(value); }
            /// <summary>
            /// Independent of the top-level DistanceUnit, though both default to kilometres.
            /// </summary>
            public GDDistanceUnit DistanceUnit { get => Get(GDDistanceUnit.Kilometres); set => Set(value); }
            public GPHeightUnit HeightUnit { get => Get(GPHeightUnit.Metre); set => Set(value); }
        }

        public class LocalNetworkSettings : PreferenceStore
        {
            public LocalNetworkSettings() : base("StaticSettings.LocalNetwork.")
            {
            }

            public bool UsePkgs { get => Get(false); set => Set(value); }
            public string PkgsDir { get => Get(""); set => Set(value); }
            public bool SaveToPkgsDir { get => Get(false); set => Set(value); }
        }
    }
}
