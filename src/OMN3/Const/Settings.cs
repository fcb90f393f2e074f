namespace OMN3.Const
{
    /// <summary>
    /// The keys of the settings kept in Preferences.
    /// </summary>
    public static class Settings
    {
        public const string TracklogLength = "TracklogLength";
        public const string Location = "Location";
        public const string AltitudeCorrection = "AltitudeCorrection";

        /// <summary>
        /// The base URL of the map server: map type catalogue, download URLs, tiles and tile stores.
        /// Empty when there is none.
        /// </summary>
        public const string MapServerUrl = "MapServerUrl";

        /// <summary>
        /// The folder that holds the cloud's tables, one JSON file a table. Empty when there is none.
        /// </summary>
        public const string CloudFolder = "CloudFolder";

        /// <summary>
        /// The address and port on which map packages sent from another device are received.
        /// </summary>
        public const string SideLoadAddress = "SideLoadAddress";
        public const string SideLoadPort = "SideLoadPort";

        /// <summary>
        /// The file the GPS device reads its fixes from, one a line. Empty when no device is connected.
        /// </summary>
        public const string GPSPositionsFile = "GPSPositionsFile";

        /// <summary>
        /// The URL of the elevation web API that corrects GPS altitudes. Empty when there is none.
        /// </summary>
        public const string ElevationApiUrl = "ElevationApiUrl";

        /// <summary>
        /// The blob storage accounts, shared and user data: account names and base64 keys.
        /// </summary>
        public const string StorageAccount = "StorageAccount";
        public const string StorageKey = "StorageKey";
        public const string UserDataStorageAccount = "UserDataStorageAccount";
        public const string UserDataStorageKey = "UserDataStorageKey";

        /// <summary>
        /// Where a Garmin handheld is mounted. Empty when there is none.
        /// </summary>
        public const string HandheldMountPoint = "HandheldMountPoint";

        /// <summary>
        /// When the track list was last synchronised, in milliseconds from 1 January of year 1.
        /// </summary>
        public const string LastSyncTrackList = "LastSyncTrackList";

        /// <summary>
        /// The GPX editor grid: whether the selected row is shown on the map, and which column
        /// groups are shown.
        /// </summary>
        public const string GEShowRecordsOnMap = "GEShowRecordsOnMap";
        public const string GEIndex = "GEIndex";
        public const string GETimeGPS = "GETimeGPS";
        public const string GEReferenceGPS = "GEReferenceGPS";
        public const string GERelativePosition = "GERelativePosition";
        public const string GEAbsolutePosition = "GEAbsolutePosition";
        public const string GEEditingActive = "GEEditingActive";

        /// <summary>
        /// The folder GPX files are saved to with "save as"; empty for the app's data folder.
        /// </summary>
        public const string GpxFolder = "GpxFolder";

        /// <summary>
        /// The datum new and imported GPX files are marked with, a GPDatum name.
        /// </summary>
        public const string GpxDatum = "GpxDatum";

        /// <summary>
        /// The GM page's monitoring options, as JSON.
        /// </summary>
        public const string GMMonitoring = "GMMonitoring";

        /// <summary>
        /// Whether a waypoint's details open in a window of their own.
        /// </summary>
        public const string DisplayWaypointInfoWindow = "DisplayWaypointInfoWindow";

        /// <summary>
        /// The folder the printer writes each page to, as a PNG; its folders are further printers.
        /// Empty when there is no printer.
        /// </summary>
        public const string PrinterFolder = "PrinterFolder";

        /// <summary>
        /// The folder of the sign-in service's accounts file. Empty when there is none.
        /// </summary>
        public const string AccountsFolder = "AccountsFolder";

        /// <summary>
        /// How positions are shown for Great Britain, Ireland and France (CoordinateFlaggedType flags).
        /// </summary>
        public const string PositionFormatG = "PositionFormatG";
        public const string PositionFormatI = "PositionFormatI";
        public const string PositionFormatF = "PositionFormatF";

        /// <summary>
        /// Whether the hover (AppDataColorType flags), edit, selected and selected-entity colours are used.
        /// </summary>
        public const string KeepHoverColour = "KeepHoverColour";
        public const string KeepEditColour = "KeepEditColour";
        public const string KeepColour = "KeepColour";
        public const string KeepSelectedEntityColour = "KeepSelectedEntityColour";

        /// <summary>
        /// Set while the map data is being moved to another folder.
        /// </summary>
        public const string MovingMapData = "MovingMapData";

        /// <summary>
        /// The folder the map data (the tile stores) is kept in; the Tiles folder of the app data
        /// folder when none is set.
        /// </summary>
        public const string TileIODir = "TileIODir";

        /// <summary>
        /// The address of the site where the user manages subscriptions. Empty when there is none.
        /// </summary>
        public const string SubscriptionsUrl = "SubscriptionsUrl";

        /// <summary>
        /// The addresses of the help with signing in, of the privacy policy and of the website.
        /// Empty when there is none.
        /// </summary>
        public const string HelpLoggingInUrl = "HelpLoggingInUrl";
        public const string PrivacyPolicyUrl = "PrivacyPolicyUrl";
        public const string WebsiteUrl = "WebsiteUrl";
    }
}
