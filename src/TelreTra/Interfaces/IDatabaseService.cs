using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using omn3Functions.Shared.Suppot.DataObject;
using ALVATIA.Map;
using ALVATIA.Models;
using TelreTra.DataObject;
using TelreTra.Services;

namespace TelreTra.Interfaces {
    /// <summary>
    /// Contract for the local store and its server sync. User ids are taken as int in some members
    /// and long in others, so callers convert at the boundary.
    /// </summary>
    public interface IDatabaseService {
        /// <summary>
        /// When aSilent is true, the sync is meant to run without user-facing feedback. aUserid
        /// scopes which user's records are pulled.
        /// </summary>
        Task SyncAsync (bool aSilent, long aUserid);
        Task<List<OMN3Map>> GetUserMapsAsync (int userId);
        Task<MobileServiceCollection<GazetteerDb, GazetteerDb>> GetGazetteerAsync ();
        Task<bool> MobileUserIsLoggedInAsync ();
        Task<bool> LoginIfNotLoggedInAsync ();
        Task<Urls> GetDownloadUrlsAsync (int mapTypeId);
        Task<bool> CreateAccountAsync ();
        Task DeleteDatabaseAsync ();
        Task<bool> DatabaseFileExistsAsync ();
        Task<string> GetCartographerTextAsync (int mapTypeId);
        Task<byte[]> GetCartographerLogoAsync (int mapTypeId);
        Task<OMN3MapType> GetMapTypeAsync (int mapTypeId);
        Task<OMN3MapType> GetMapTypeAsync (string fullName);
        Task<List<int>> GetMapTypeIdsAsync ();
        /// <summary>
        /// This is synchronous, unlike the rest of the contract, so it can be read without
        /// awaiting.
        /// </summary>
        long StandardMapSubscriptionId ();
        Task<List<SubscriptionObject>> GetSubscriptionsAsync (long userId);
        /// <summary>
        /// Uses long ids like GetSubscriptionsAsync, while GetUserMapsAsync takes an int.
        /// </summary>
        Task<List<OMN3Subs>> GetSubsAsync (long aUserId);
        Task<List<string>> GetSubsVersionsAsync (long userId);
        Task SyncSubscriptionsAsync ();

        #region EstimatedTime

        /// <summary>
        /// Pulls estimated-time records for one user. It is separate from SyncAsync, so callers
        /// choose when it runs.
        /// </summary>
        Task SyncEstimatedTimeAsync (long userId);
        Task InsertEstimatedTimesAsync (EstimatedTimeDb estimatedTimeDb);
        Task UpdateEstimatedTimesAsync (EstimatedTimeDb estimatedTimeDb);
        Task DeleteEstimatedTimesAsync (EstimatedTimeDb estimatedTimeDb);
        /// <summary>
        /// Gets the names of the estimated times
        /// </summary>
        /// <param name="userId">The user identification.</param>
        /// <returns></returns>
        Task<List<string>> GetEstimatedTimesAsync (long userId);
        /// <summary>
        /// Several records can share one name, so a name maps to a list of ids rather than a single
        /// id.
        /// </summary>
        Task<List<string>> GetEstimatedTimesIdAsync (long userId, string name);
        /// <summary>
        /// Returns an MobileServiceCollection for an estimatetime
        /// </summary>
        /// <param name="Id">Id of the estimatetime</param>
        /// <returns></returns>
        Task<MobileServiceCollection<EstimatedTimeDb, EstimatedTimeDb>> GetEstimatedTimeDbCollectionAsync (string Id);
        /// <summary>
        /// Returns an MobileServiceCollection for all estimatetime with a given name
        /// </summary>
        /// <param name="name">Name of the estimatetimes</param>
        /// <returns></returns>
        Task<MobileServiceCollection<EstimatedTimeDb, EstimatedTimeDb>> GetEstimatedTimeDbCollectionByNameAsync (string name);

        #endregion

        #region Icons

        /// <summary>
        /// Takes aSilent as SyncAsync does, so icon sync can run in the background without
        /// feedback.
        /// </summary>
        Task SyncIconsAsync (bool aSilent, long userId);
        Task InsertIconAsync (IconDb icon);
        Task UpdateIconAsync (IconDb icon);
        /// <summary>
        /// Gets the names of the icons
        /// </summary>
        /// <returns></returns>
        Task<List<string>> GetIconsAsync (string name);
        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <param name="aId">a identifier.</param>
        /// <returns></returns>
        Task<IconDb> GetIconAsync (string aId);
        /// <summary>
        /// Overload without a filter. Each tuple pairs two strings per icon.
        /// </summary>
        Task<List<Tuple<string, string>>> GetIconsAsync ();
        /// <summary>
        /// Returns an MobileServiceCollection for an iconDb
        /// </summary>
        /// <returns></returns>
        Task<MobileServiceCollection<IconDb, IconDb>> GetIconDbCollectionAsync (string aId);
        /// <summary>
        /// Takes the whole record rather than an id, matching the insert and update members.
        /// </summary>
        Task DeleteIconAsync (IconDb iconDb);

        #endregion

        #region GPX

        /// <summary>
        /// Takes no user id or silent flag, unlike the other sync members.
        /// </summary>
        Task SyncDbGPXAsync ();
        /// <summary>
        /// Returns a plain List, while the overloads below return a MobileServiceCollection.
        /// </summary>
        Task<List<GpxDb>> GetGpxDbCollectionAsync ();
        /// <summary>
        /// Looks up the stored records that belong to a GPX object already in memory.
        /// </summary>
        Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionAsync (GPX gpx);
        /// <summary>
        /// Return the given GpxDb
        /// </summary>
        /// <param name="Id">Id of the GpxDb</param>
        /// <returns></returns>
        Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionAsync (string Id);
        /// <summary>
        /// Return all gpxDb by folder
        /// </summary>
        /// <param name="folder">Name of the folder</param>
        /// <returns></returns>
        Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionByFolderAsync (string folder);
        /// <summary>
        /// Return all gpxDb by folder and user
        /// </summary>
        /// <param name="folder">Name of the folder</param>
        /// <param name="userId">User Id</param>
        /// <returns></returns>
        Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionByFolderAsync (string folder, long userId);
        /// <summary>
        /// Return all gpxDb by folder and filename
        /// </summary>
        /// <param name="folder">Name of the folder</param>
        /// <param name="file">Name of the file name</param>
        /// <returns></returns>
        Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionByFolderFileAsync (string folder, string file);
        /// <summary>
        /// Saves the gpx.
        /// </summary>
        /// <param name="aGpx">a gpx.</param>
        /// <returns></returns>
        Task SaveGpxAsync (GpxDb aGpx);
        /// <summary>
        /// Updates the gpx.
        /// </summary>
        /// <param name="aGpx">a gpx.</param>
        /// <returns></returns>
        Task UpdateGpxAsync (GpxDb aGpx);
        /// <summary>
        /// Deletes the gpx.
        /// </summary>
        /// <param name="aGpx">The gpx.</param>
        /// <returns></returns>
        Task DeleteGpxAsync (GpxDb aGpx);
        /// <summary>
        /// Simple method to fill the List in the OffRoad- and OnRoadPage with options
        /// </summary>
        /// <param name="aFolder">Name of the folder</param>
        /// <returns></returns>
        Task<List<string>> GetGpxFilesAsync (string aFolder);
        /// <summary>
        /// Gets the GPX files identifiers.
        /// </summary>
        /// <param name="aFolder">a folder.</param>
        /// <param name="aFileName">Name of a file.</param>
        /// <returns></returns>
        Task<List<string>> GetGpxFilesIdsAsync (string aFolder, string aFileName);
        /// <summary>
        /// Sets the IsDeleted to false to undelete a gpxDb
        /// </summary>
        /// <param name="aId">a identifier.</param>
        /// <returns></returns>
        Task<bool> UndeleteGpxDbAsync (string aId);
        /// <summary>
        /// Gets a copy of the servers GpxDb which might be newer than the local one
        /// </summary>
        /// <param name="id">Identification of the GPX.Id property</param>
        /// <returns></returns>
        Task<GpxDb> GetServerGpxAsync (string id);
        /// <summary>
        /// Returns names only. Use GetGpxFilesIdsAsync to resolve a name to ids, since names are
        /// not unique.
        /// </summary>
        Task<List<string>> GetGPXFileNamesByFolderAsync (string folder, long userId);

        #endregion GPX

        #region Sync Styles

        /// <summary>
        /// Waypoint styles and line styles are stored separately, each with its own insert, update
        /// and delete members.
        /// </summary>
        Task InsertStyleWpAsync (StyleWpDb styleWpDbStyle);
        Task UpdateStyleWpAsync (StyleWpDb styleWpDbStyle);
        Task DeleteStyleWpAsync (StyleWpDb styleWpDbStyle);
        /// <summary>
        /// A style name can match several records, so a list of ids is returned.
        /// </summary>
        Task<List<string>> GetWpStylesIdsAsync (string wpStyleName);
        Task InsertLineStyleAsync (StyleLineDb styleLineDb);
        Task UpdateLineStyleAsync (StyleLineDb styleLineDb);
        Task DeleteLineStyleAsync (StyleLineDb styleLineDb);
        Task<MobileServiceCollection<StyleLineDb, StyleLineDb>> GetLineStylesAsync (LineStyle aLineStyle);
        Task<List<string>> GetLineStylesIdsAsync (LineStyle aLineStyle);
        /// <summary>
        /// Names come back sorted by name, ready for display in pickers.
        /// </summary>
        Task<List<string>> GetLineStylesOrderByNameAsync ();
        Task<MobileServiceCollection<StyleLineDb, StyleLineDb>> GetStyleLineDbCollectionAsync (string aId);
        Task<MobileServiceCollection<StyleWpDb, StyleWpDb>> GetStyleWpDbCollectionAsync (string aId);
        Task<MobileServiceCollection<StyleWpDb, StyleWpDb>> GetStyleWpDbCollectionAsync (WpStyle aWpStyle);
        Task<List<string>> GetWpStylesOrderByNameAsync ();
        /// <summary>
        /// Covers both style kinds for one user. SyncWpStylesAsync and SyncLineStylesAsync sync one
        /// kind each.
        /// </summary>
        Task SyncStylesAsync (bool aSilent, long userId);
        Task SyncWpStylesAsync (bool aSilent);
        Task SyncLineStylesAsync (bool aSilent);

        #endregion Sync Styles

        /// <summary>
        /// Saves a whole batch in one call, so callers pass every item together.
        /// </summary>
        Task SaveMyCoveragesAsync (List<MyCoverageDb> myCoverageDbs);
        Task SaveMyMapsAsync (List<MyMapsDb> myMapsDbs);
        Task<List<MyCoverageDb>> GetMyCoveragesAsync ();
        Task<List<MyMapsDb>> GetMyMapsAsync ();
        /// <summary>
        /// The FromDb suffix marks a read from the local store that returns a single record instead
        /// of a collection.
        /// </summary>
        Task<StyleLineDb> GetStyleLineDbFromDbAsync (string aId);
        Task<StyleWpDb> GetStyleWpDbFromDbAsync (string aId);
        Task<MyMapsDb> GetMyMapDbAsync (string mapId);

        /// <summary>
        /// Creates the tables the store keeps.
        /// </summary>
        void Init ();
        /// <summary>
        /// The rows of the map type and zoom database last kept through IDatabaseServiceNative.
        /// </summary>
        List<TelreTra.Maps.MtzDataDb> GetlistMapZoom ();
        /// <summary>
        /// Syncs every table with the cloud.
        /// </summary>
        Task SyncOfflineData ();
        Task SyncTracks ();
        /// <summary>
        /// Stores the GPX file's content as a record; with aSync, syncs the GPX records afterwards.
        /// </summary>
        Task TrackSave (string aFileName, GPX aGpx, bool aSilent, bool aSync);
        /// <summary>
        /// Whether the cloud can be reached; when it can, its data is loaded.
        /// </summary>
        Task<bool> LoadDataFromCloud_CheckIfInternet ();

        /// <summary>
        /// The grid points of a map image drawn in the rectangle, with their heights.
        /// </summary>
        Task<OMN3.macOS.Map.GridData> GetGrid (OMN3.Map.MapRect mapRect, SkiaSharp.SKRect drawRect);

        #region Open GPX databases

        /// <summary>
        /// The id of the GPX whose database is open under that name.
        /// </summary>
        ID GetOpenIdFromPath (string aName);
        /// <summary>
        /// Tells the views that the database of that id is closed.
        /// </summary>
        void SetClosedUITrue (string aId);

        #endregion
    }
}
