/*
 * A local sqlite-net store behind one shared connection, on which every read and write takes a
 * lock. Catalogue tables are wholly replaced in a transaction by JSON lists fetched from the map
 * server. When the server is unset or a request fails, those tables keep their rows. The user's
 * own tables are pushed to and pulled from cloud tables of the same type name by SyncTableAsync,
 * while subscriptions are rebuilt from the names UserService gives. SyncAsync pulls the
 * catalogues, copies every .gpx file under the GPX folder into its record, and then runs the
 * per-table syncs in a fixed order, reporting progress before each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ALVATIA.Map;
using ALVATIA.Models;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OMN3.Const;
using OMN3.Resources;
using omn3Functions.Shared.Suppot.DataObject;
using Plugin.Connectivity;
using SQLite;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.Maps;
using TelreTra.Services.Utils;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    /// <summary>
    /// The local store over sqlite-net. The map types, cartographers, gazetteers, download URLs and
    /// offered maps come from the map server; the user's records are kept in step with the cloud's
    /// tables through the Azure Mobile Apps client, its conflicts resolved by the sync handler, and
    /// the user's subscriptions come from the sign-in service.
    /// </summary>
    public class DatabaseService : IDatabaseService, IDatabaseServiceNative
    {
        /// <summary>
        /// One client for every instance, used only for map server requests.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Also the lock object: each store helper locks on it, so tasks running at the same time
        /// never interleave calls on the connection.
        /// </summary>
        private readonly SQLiteConnection _connection;
        /// <summary>
        /// Folder where SaveBytes writes mtz.db3 and GetlistMapZoom reads it back.
        /// </summary>
        private readonly string _cacheDir;

        /// <summary>
        /// Init runs here, so every table exists before the first query.
        /// </summary>
        public DatabaseService(SQLiteConnection connection, string cacheDir)
        {
            _connection = connection;
            _cacheDir = cacheDir;
            Init();
        }

        /// <summary>
        /// Gives the kept-signed-in user when no user id has been set.
        /// </summary>
        private readonly OMN3.Models.StaticSettingsXML _settings = new OMN3.Models.StaticSettingsXML();
        /// <summary>
        /// Null until a user id is set; while null, UserId falls back to the settings.
        /// </summary>
        private long? _userId;

        /// <summary>
        /// The signed-in user, 0 when no one is: unless one is set, the one kept signed in.
        /// </summary>
        public long UserId { get => _userId ?? (_settings.IsLoggedIn() ? _settings.UserId : 0); set => _userId = value; }

        /// <summary>
        /// CreateTable creates each table only when it is missing; ImplicitPK makes a property
        /// named Id the primary key, which InsertOrReplace, Delete and Find below rely on.
        /// </summary>
        public void Init()
        {
            lock (_connection)
            {
                _connection.CreateTable<OMN3MapType>(CreateFlags.ImplicitPK);
                _connection.CreateTable<CartographerDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<GazetteerDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<OMN3Map>(CreateFlags.ImplicitPK);
                _connection.CreateTable<GpxDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<IconDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<StyleWpDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<StyleLineDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<EstimatedTimeDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<OMN3Subs>(CreateFlags.ImplicitPK);
                _connection.CreateTable<MyMapsDb>(CreateFlags.ImplicitPK);
                _connection.CreateTable<MyCoverageDb>(CreateFlags.ImplicitPK);
            }
        }

        #region Store

        /// <summary>
        /// Runs the action under the connection lock; every helper below goes through it or locks
        /// directly.
        /// </summary>
        private T Locked<T>(Func<T> action)
        {
            lock (_connection)
                return action();
        }

        /// <summary>
        /// The query runs to completion before the task is returned, so awaiting it never yields;
        /// the predicate must be one sqlite-net can turn into SQL.
        /// </summary>
        private Task<List<T>> WhereAsync<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return Task.FromResult(Locked(() => _connection.Table<T>().Where(predicate).ToList()));
        }

        private Task<List<T>> AllAsync<T>() where T : new()
        {
            return Task.FromResult(Locked(() => _connection.Table<T>().ToList()));
        }

        /// <summary>
        /// InsertOrReplace is keyed on the primary key, so the Insert and Update methods below
        /// behave alike: a row with the same Id is overwritten.
        /// </summary>
        private Task SaveAsync<T>(T record)
        {
            Locked(() => _connection.InsertOrReplace(record));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletes by primary key; the GPX methods use a deleted flag instead.
        /// </summary>
        private Task RemoveAsync<T>(T record)
        {
            Locked(() => _connection.Delete(record));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies rows into the collection type the interface returns; no cloud query is made.
        /// </summary>
        private static MobileServiceCollection<T, T> Collection<T>(IEnumerable<T> records)
        {
            var collection = new MobileServiceCollection<T, T>();
            foreach (var record in records)
                collection.Add(record);
            return collection;
        }

        private static async Task<MobileServiceCollection<T, T>> CollectionAsync<T>(Task<List<T>> records)
        {
            return Collection(await records);
        }

        #endregion

        #region Map server

        /// <summary>
        /// Read each time it is used; empty turns off every map server request.
        /// </summary>
        private static string MapServer => Preferences.Get(Settings.MapServerUrl, "");

        /// <summary>
        /// A URL of the map server's; a relative one is taken from its base.
        /// </summary>
        private static string ServerUrl(string url)
        {
            // A null, empty or absolute URL (one holding "://") is returned unchanged; otherwise
            // one slash joins the two, e.g. base "srv/" with "/maps.json" gives "srv/maps.json".
            if (string.IsNullOrEmpty(url) || url.Contains("://"))
                return url;
            return MapServer.TrimEnd('/') + "/" + url.TrimStart('/');
        }

        /// <summary>
        /// Only HttpRequestException is caught, so a body that is not valid JSON for T throws to
        /// the caller.
        /// </summary>
        private static async Task<T> GetFromServerAsync<T>(string path) where T : class
        {
            if (string.IsNullOrEmpty(MapServer))
                return null;
            try
            {
                return JsonConvert.DeserializeObject<T>(await _httpClient.GetStringAsync(ServerUrl(path)).ConfigureAwait(false));
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces the table's records with the map server's list, when it has one.
        /// </summary>
        private async Task PullCatalogueAsync<T>(string path)
        {
            // Null, from no server or a failed request, leaves the table's rows as they were.
            var records = await GetFromServerAsync<List<T>>(path).ConfigureAwait(false);
            if (records == null)
                return;
            // The delete and the insert share one transaction, so a failing InsertAll rolls back
            // to the old rows, and a reader under the lock never finds the table empty.
            lock (_connection)
                _connection.RunInTransaction(() =>
                {
                    _connection.DeleteAll<T>();
                    _connection.InsertAll(records);
                });
        }

        /// <summary>
        /// The three pulls run at once; each takes the lock only for its own transaction.
        /// </summary>
        private Task PullMapServerAsync()
        {
            return Task.WhenAll(
                PullCatalogueAsync<OMN3MapType>("maptypes.json"),
                PullCatalogueAsync<CartographerDb>("cartographers.json"),
                PullCatalogueAsync<GazetteerDb>("gazetteers.json"));
        }

        /// <summary>
        /// Null when the server has no list for the map type; otherwise each file and tile URL is
        /// made absolute against the server base.
        /// </summary>
        public async Task<Urls> GetDownloadUrlsAsync(int mapTypeId)
        {
            var urls = await GetFromServerAsync<Urls>($"urls/{mapTypeId}.json").ConfigureAwait(false);
            if (urls != null)
            {
                urls.Files1 = ServerUrl(urls.Files1);
                urls.Files2 = ServerUrl(urls.Files2);
                urls.Tiles1 = ServerUrl(urls.Tiles1);
                urls.Tiles2 = ServerUrl(urls.Tiles2);
            }
            return urls;
        }

        /// <summary>
        /// The maps the map server offers the user, or those it offered last when it can't be
        /// reached.
        /// </summary>
        public async Task<List<OMN3Map>> GetUserMapsAsync(int userId)
        {
            // The pull runs first, so the rows are fresh when the server answers and are the last
            // ones held when it does not; UserId 0 marks a map offered to everyone.
            await PullCatalogueAsync<OMN3Map>("maps.json").ConfigureAwait(false);
            return await WhereAsync<OMN3Map>(m => m.UserId == 0 || m.UserId == userId);
        }

        /// <summary>
        /// The gazetteers the map server offers, or those it offered last when it can't be reached.
        /// </summary>
        public async Task<MobileServiceCollection<GazetteerDb, GazetteerDb>> GetGazetteerAsync()
        {
            await PullCatalogueAsync<GazetteerDb>("gazetteers.json").ConfigureAwait(false);
            return await CollectionAsync(AllAsync<GazetteerDb>());
        }

        public async Task<OMN3MapType> GetMapTypeAsync(int mapTypeId)
        {
            // Fills the map types on first use, so a lookup on an empty table does not fail for
            // that reason alone.
            await HoldMapTypesAsync().ConfigureAwait(false);
            return (await WhereAsync<OMN3MapType>(m => m.MapTypeId == mapTypeId)).FirstOrDefault();
        }

        public async Task<OMN3MapType> GetMapTypeAsync(string fullName)
        {
            await HoldMapTypesAsync().ConfigureAwait(false);
            return (await WhereAsync<OMN3MapType>(m => m.FullName == fullName)).FirstOrDefault();
        }

        public async Task<List<int>> GetMapTypeIdsAsync()
        {
            await HoldMapTypesAsync().ConfigureAwait(false);
            // Ids are returned in ascending order.
            return (await AllAsync<OMN3MapType>()).Select(m => m.MapTypeId).OrderBy(id => id).ToList();
        }

        /// <summary>
        /// The first time no map types are held, the map server's are read.
        /// </summary>
        private async Task HoldMapTypesAsync()
        {
            // Counts the rows under the lock; once a pull has stored map types no later call
            // fetches again, while a failed pull leaves the table empty and the next call tries
            // again.
            if (Locked(() => _connection.Table<OMN3MapType>().Count()) == 0)
                await PullMapServerAsync().ConfigureAwait(false);
        }

        private async Task<CartographerDb> GetCartographerAsync(int mapTypeId)
        {
            // The map type's Cartographer is turned to text to match CartographerDb.Id; when the
            // map type is unknown, the id is null.
            var cartographer = (await GetMapTypeAsync(mapTypeId))?.Cartographer.ToString();
            return (await WhereAsync<CartographerDb>(c => c.Id == cartographer)).FirstOrDefault();
        }

        /// <summary>
        /// Null when there is no map type or no matching cartographer.
        /// </summary>
        public async Task<string> GetCartographerTextAsync(int mapTypeId) => (await GetCartographerAsync(mapTypeId))?.LicenseText;

        public async Task<byte[]> GetCartographerLogoAsync(int mapTypeId) => (await GetCartographerAsync(mapTypeId))?.Logo;

        /// <summary>
        /// Overwrites any earlier mtz.db3 in the cache folder.
        /// </summary>
        public void SaveBytes(byte[] data)
        {
            File.WriteAllBytes(Path.Combine(_cacheDir, "mtz.db3"), data);
        }

        /// <summary>
        /// Empty list when the file has not been saved yet; the file opens on its own read-only
        /// connection, which is closed after the one query.
        /// </summary>
        public List<MtzDataDb> GetlistMapZoom()
        {
            var fileName = Path.Combine(_cacheDir, "mtz.db3");
            if (!File.Exists(fileName))
                return new List<MtzDataDb>();
            using (var connection = new SQLiteConnection(fileName, SQLiteOpenFlags.ReadOnly))
                return connection.Query<MtzDataDb>("select * from MtzDataDb");
        }

        #endregion

        #region Cloud

        /// <summary>
        /// Read on each use; an empty value or a folder that does not exist means no cloud, and
        /// each use of Cloud builds a new client.
        /// </summary>
        private static string CloudFolder => Preferences.Get(Settings.CloudFolder, "");

        /// <summary>
        /// The client of the cloud's service, null when there is no cloud folder.
        /// </summary>
        private static MobileServiceClient Cloud => string.IsNullOrEmpty(CloudFolder) || !Directory.Exists(CloudFolder) ? null : new MobileServiceClient(CloudFolder);

        /// <summary>
        /// Applies every push; a null result means the record is neither stored nor kept.
        /// </summary>
        private readonly SyncHandler _syncHandler = new SyncHandler();

        /// <summary>
        /// Pushes each of the user's records that differs from the cloud's through the sync handler,
        /// keeping the record it gives back, then brings the user's cloud records that differ from
        /// the table's into it; gives back the records it kept. Nothing is synced when no one is
        /// signed in.
        /// </summary>
        private async Task<List<T>> SyncTableAsync<T>(long userId, Func<T, string> id, Func<T, int> user) where T : new()
        {
            var kept = new List<T>();
            // No user, or no cloud, gives no table, and an empty list is returned; the cloud table
            // is named after the record type.
            var table = userId == 0 ? null : Cloud?.GetTable(typeof(T).Name);
            if (table == null)
                return kept;

            // Cloud rows are keyed by their "id" field; two rows with the same id make
            // ToDictionary throw.
            var cloud = (await table.ReadAsync()).OfType<JObject>().ToDictionary(r => (string)r["id"]);
            // The local rows are copied under the lock and looped over outside it, since C# allows
            // no await inside a lock block.
            foreach (var record in Locked(() => _connection.Table<T>().ToList()).Where(r => user(r) == userId))
            {
                // Records are compared as JSON, so a local row equal to its cloud row field for
                // field is skipped.
                var item = JObject.FromObject(record);
                cloud.TryGetValue(id(record), out var held);
                if (held != null && JToken.DeepEquals(held, item))
                    continue;
                // Kind chooses insert, delete, undelete or update from the cloud row found, or
                // from its absence.
                var result = await _syncHandler.ExecuteTableOperationAsync(new MobileServiceTableOperation(table, Kind(item, held), item));
                if (result == null)
                    continue;
                // The handler's result replaces the local row, so values set during the push are
                // what the table holds.
                var stored = result.ToObject<T>();
                Locked(() => _connection.InsertOrReplace(stored));
                kept.Add(stored);
            }

            // The table is read a second time after the pushes, and only rows of this user are
            // taken.
            foreach (var record in (await table.ReadAsync()).Select(r => r.ToObject<T>()).Where(r => user(r) == userId))
                lock (_connection)
                {
                    // Find looks up by primary key, which needs the id function to give the Id
                    // column.
                    var held = _connection.Find<T>(id(record));
                    // A row already equal to the cloud's is left alone; any other row is
                    // overwritten and reported as kept.
                    if (held != null && JToken.DeepEquals(JObject.FromObject(held), JObject.FromObject(record)))
                        continue;
                    _connection.InsertOrReplace(record);
                    kept.Add(record);
                }
            return kept;
        }

        /// <summary>
        /// The change that brings the cloud's record to the table's.
        /// </summary>
        private static MobileServiceTableOperationKind Kind(JObject item, JObject held)
        {
            // Example: no cloud row gives Insert; local deleted true with cloud deleted false or
            // missing gives Delete; the reverse gives Undelete; anything else gives Update. A
            // missing "deleted" field counts as not deleted.
            if (held == null)
                return MobileServiceTableOperationKind.Insert;
            if ((bool?)item["deleted"] == true && (bool?)held["deleted"] != true)
                return MobileServiceTableOperationKind.Delete;
            if ((bool?)item["deleted"] != true && (bool?)held["deleted"] == true)
                return MobileServiceTableOperationKind.Undelete;
            return MobileServiceTableOperationKind.Update;
        }

        /// <summary>
        /// The GPX manager's folder, whose .gpx files are kept in the user's GPX records.
        /// </summary>
        private static string GpxRoot => OMN3.ViewModels.GalleryContext.Root;

        /// <summary>
        /// The record of a GPX file, made the first time, with the file's bytes. A record deleted
        /// elsewhere stays deleted while the file holds what it held.
        /// </summary>
        private GpxDb GpxRecordOf(string aFileName, long userId)
        {
            // The folder is relative to the GPX root; a file directly in the root gives "." and is
            // stored as "", so root/a/b.gpx gets Folder "a" and FileName "b.gpx".
            var folder = Path.GetRelativePath(GpxRoot, Path.GetDirectoryName(aFileName));
            folder = folder == "." ? "" : folder;
            var fileName = Path.GetFileName(aFileName);
            var user = (int)userId;
            // Matched on folder, file name and user; a new record gets a fresh GUID id.
            var gpx = Locked(() => _connection.Table<GpxDb>().Where(g => g.Folder == folder && g.FileName == fileName && g.UserId == user).FirstOrDefault())
                ?? new GpxDb { Id = Guid.NewGuid().ToString(), Folder = folder, FileName = fileName, UserId = user };
            var bytes = File.ReadAllBytes(aFileName);
            // The deleted flag stays set only when the stored bytes equal the file's; if the
            // file's content differs, the record is undeleted.
            gpx.IsDeleted = gpx.IsDeleted && gpx.GpxBytes != null && gpx.GpxBytes.SequenceEqual(bytes);
            gpx.GpxBytes = bytes;
            return gpx;
        }

        /// <summary>
        /// Syncs the GPX records, and writes those it kept into their files in the GPX manager's
        /// folder.
        /// </summary>
        private async Task SyncGpxAsync(long userId)
        {
            // Only records the sync kept are written back to files.
            foreach (var gpx in await SyncTableAsync<GpxDb>(userId, r => r.Id, r => r.UserId))
            {
                // The full path is checked against the root plus a separator, so a Folder such as
                // ".." that resolves outside the root is skipped, as are deleted records.
                var fileName = Path.GetFullPath(Path.Combine(GpxRoot, gpx.Folder ?? "", gpx.FileName ?? ""));
                if (gpx.IsDeleted || !fileName.StartsWith(GpxRoot + Path.DirectorySeparatorChar))
                    continue;
                // Creates any missing folders along the path before the write.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                // A record without bytes gives an empty file.
                File.WriteAllBytes(fileName, gpx.GpxBytes ?? new byte[0]);
            }
        }

        /// <summary>
        /// Each table syncs by its Id and its int UserId.
        /// </summary>
        private Task SyncIconsAsync(long userId) => SyncTableAsync<IconDb>(userId, r => r.Id, r => r.UserId);
        private Task SyncWpStylesAsync(long userId) => SyncTableAsync<StyleWpDb>(userId, r => r.Id, r => r.UserId);
        private Task SyncLineStylesAsync(long userId) => SyncTableAsync<StyleLineDb>(userId, r => r.Id, r => r.UserId);

        /// <summary>
        /// Syncs the user's records with the cloud, first putting the GPX manager's files into their
        /// records, and tells how far it is.
        /// </summary>
        public async Task SyncAsync(bool aSilent, long aUserid)
        {
            // The catalogues are pulled even when no one is signed in or no cloud exists.
            await PullMapServerAsync();
            if (aUserid == 0 || Cloud == null)
                return;
            // Every .gpx file under the root, in any subfolder, is stored in its record before the
            // pushes, so edits made to files are sent.
            if (Directory.Exists(GpxRoot))
                foreach (var fileName in Directory.EnumerateFiles(GpxRoot, "*.gpx", SearchOption.AllDirectories))
                    await SaveGpxAsync(GpxRecordOf(fileName, aUserid));

            // The steps run one after another in this order; Name appears in the progress text.
            var steps = new (string Name, Func<Task> Sync)[]
            {
                (nameof(GpxDb), () => SyncGpxAsync(aUserid)),
                (nameof(IconDb), () => SyncIconsAsync(aUserid)),
                ("Styles", () => SyncStylesAsync(aSilent, aUserid)),
                (nameof(EstimatedTimeDb), () => SyncEstimatedTimeAsync(aUserid)),
                (nameof(OMN3Subs), () => SyncSubsAsync(aUserid))
            };
            try
            {
                for (var i = 0; i < steps.Length; i++)
                {
                    // The share done is reported before each step: with five steps, 0, 20, 40, 60
                    // and 80 percent.
                    OMN3.Azure.AzureCloud.NotifySync(100.0 * i / steps.Length, string.Format(AppResources.SyncingTable, steps[i].Name));
                    await steps[i].Sync();
                }
            }
            finally
            {
                // Runs even when a step throws, so the finished message is sent, but the exception
                // still reaches the caller.
                OMN3.Azure.AzureCloud.NotifySync(100, AppResources.SyncFinished);
            }
        }

        public Task SyncOfflineData() => SyncAsync(true, UserId);

        public Task SyncTracks() => SyncGpxAsync(UserId);

        /// <summary>
        /// Syncs when the network and the cloud can be reached; tells whether they could.
        /// </summary>
        public async Task<bool> LoadDataFromCloud_CheckIfInternet()
        {
            // False without a network or a cloud folder; otherwise the full sync runs for the
            // current user.
            if (!CrossConnectivity.Current.IsConnected || Cloud == null)
                return false;
            await SyncOfflineData();
            return true;
        }

        /// <summary>
        /// Signed in means UserId is not 0.
        /// </summary>
        public Task<bool> MobileUserIsLoggedInAsync() => Task.FromResult(UserId != 0);

        public Task<bool> LoginIfNotLoggedInAsync() => MobileUserIsLoggedInAsync();

        /// <summary>
        /// An account is made by signing up; the store only tells whether one is signed in.
        /// </summary>
        public Task<bool> CreateAccountAsync() => MobileUserIsLoggedInAsync();

        /// <summary>
        /// Clears only the user's tables; map types, cartographers, gazetteers and offered maps are
        /// kept.
        /// </summary>
        public Task DeleteDatabaseAsync()
        {
            lock (_connection)
            {
                _connection.DeleteAll<GpxDb>();
                _connection.DeleteAll<IconDb>();
                _connection.DeleteAll<StyleWpDb>();
                _connection.DeleteAll<StyleLineDb>();
                _connection.DeleteAll<EstimatedTimeDb>();
                _connection.DeleteAll<OMN3Subs>();
                _connection.DeleteAll<MyMapsDb>();
                _connection.DeleteAll<MyCoverageDb>();
            }
            return Task.CompletedTask;
        }

        public Task<bool> DatabaseFileExistsAsync() => Task.FromResult(File.Exists(_connection.DatabasePath));

        #endregion

        #region Subscriptions

        /// <summary>
        /// The id of the signed-in user's standard map subscription, 0 when there is none.
        /// </summary>
        public long StandardMapSubscriptionId()
        {
            var userId = (int)UserId;
            // Looks for the subscription named "Standard" of the current user.
            var subscription = Locked(() => _connection.Table<OMN3Subs>().Where(s => s.UserId == userId && s.Name == "Standard").FirstOrDefault());
            // Gives 0 when there is no such row or its Id does not parse as a number.
            return subscription != null && long.TryParse(subscription.Id, out var id) ? id : 0;
        }

        public async Task<List<SubscriptionObject>> GetSubscriptionsAsync(long userId)
        {
            // Rows without bytes are skipped; each remaining row's bytes are read as UTF-8 JSON.
            return (await GetSubsAsync(userId))
                .Where(s => s.SubBytes != null)
                .Select(s => JsonConvert.DeserializeObject<SubscriptionObject>(Encoding.UTF8.GetString(s.SubBytes)))
                .ToList();
        }

        public Task<List<OMN3Subs>> GetSubsAsync(long aUserId)
        {
            var userId = (int)aUserId;
            return WhereAsync<OMN3Subs>(s => s.UserId == userId);
        }

        public async Task<List<string>> GetSubsVersionsAsync(long userId) => (await GetSubsAsync(userId)).Select(s => s.Version).ToList();

        public Task SyncSubscriptionsAsync() => SyncSubsAsync(UserId);

        /// <summary>
        /// Keeps the subscriptions the sign-in service gives the user, as it has them now; those
        /// kept stay when there is no sign-in service.
        /// </summary>
        private async Task SyncSubsAsync(long userId)
        {
            // Without a user, or when the service gives null, the rows already held stay.
            var names = userId == 0 ? null : await UserService.Subscriptions(userId);
            if (names == null)
                return;
            var user = (int)userId;
            // The delete and the inserts share one transaction, so the user's rows go from the old
            // list to the new one in one step.
            lock (_connection)
                _connection.RunInTransaction(() =>
                {
                    _connection.Table<OMN3Subs>().Delete(s => s.UserId == user);
                    // Ids are the user id and the name's position, e.g. user 42's second name gets
                    // "42-1".
                    _connection.InsertAll(names.Select((name, i) => new OMN3Subs
                    {
                        Id = $"{userId}-{i}",
                        Name = name,
                        UserId = user,
                        SubBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new SubscriptionObject { Name = name }))
                    }));
                });
        }

        #endregion

        #region EstimatedTime

        public Task SyncEstimatedTimeAsync(long userId) => SyncTableAsync<EstimatedTimeDb>(userId, r => r.Id, r => r.UserId);
        public Task InsertEstimatedTimesAsync(EstimatedTimeDb estimatedTimeDb) => SaveAsync(estimatedTimeDb);
        public Task UpdateEstimatedTimesAsync(EstimatedTimeDb estimatedTimeDb) => SaveAsync(estimatedTimeDb);
        public Task DeleteEstimatedTimesAsync(EstimatedTimeDb estimatedTimeDb) => RemoveAsync(estimatedTimeDb);

        public async Task<List<string>> GetEstimatedTimesAsync(long userId)
        {
            var user = (int)userId;
            // Each name appears once, in sorted order, though many rows may share it.
            return (await WhereAsync<EstimatedTimeDb>(e => e.UserId == user)).Select(e => e.Name).Distinct().OrderBy(n => n).ToList();
        }

        public async Task<List<string>> GetEstimatedTimesIdAsync(long userId, string name)
        {
            var user = (int)userId;
            return (await WhereAsync<EstimatedTimeDb>(e => e.UserId == user && e.Name == name)).Select(e => e.Id).ToList();
        }

        public Task<MobileServiceCollection<EstimatedTimeDb, EstimatedTimeDb>> GetEstimatedTimeDbCollectionAsync(string Id) => CollectionAsync(WhereAsync<EstimatedTimeDb>(e => e.Id == Id));
        public Task<MobileServiceCollection<EstimatedTimeDb, EstimatedTimeDb>> GetEstimatedTimeDbCollectionByNameAsync(string name) => CollectionAsync(WhereAsync<EstimatedTimeDb>(e => e.Name == name));

        #endregion

        #region Icons

        public Task SyncIconsAsync(bool aSilent, long userId) => SyncIconsAsync(userId);
        public Task InsertIconAsync(IconDb icon) => SaveAsync(icon);
        public Task UpdateIconAsync(IconDb icon) => SaveAsync(icon);

        /// <summary>
        /// The names of the icons whose name holds the text; all of them for none.
        /// </summary>
        public async Task<List<string>> GetIconsAsync(string name)
        {
            // The match uses string.Contains, which is case-sensitive; a null name only passes an
            // empty filter.
            return (await AllAsync<IconDb>()).Select(i => i.Name).Where(n => string.IsNullOrEmpty(name) || (n ?? "").Contains(name)).OrderBy(n => n).ToList();
        }

        public async Task<IconDb> GetIconAsync(string aId) => (await WhereAsync<IconDb>(i => i.Id == aId)).FirstOrDefault();

        /// <summary>
        /// Each icon's id and name.
        /// </summary>
        public async Task<List<Tuple<string, string>>> GetIconsAsync() => (await AllAsync<IconDb>()).Select(i => Tuple.Create(i.Id, i.Name)).ToList();

        public Task<MobileServiceCollection<IconDb, IconDb>> GetIconDbCollectionAsync(string aId) => CollectionAsync(WhereAsync<IconDb>(i => i.Id == aId));
        public Task DeleteIconAsync(IconDb iconDb) => RemoveAsync(iconDb);

        #endregion

        #region GPX

        public Task SyncDbGPXAsync() => SyncGpxAsync(UserId);
        /// <summary>
        /// Rows flagged deleted are left out here and in the lookups below.
        /// </summary>
        public Task<List<GpxDb>> GetGpxDbCollectionAsync() => WhereAsync<GpxDb>(g => !g.IsDeleted);

        public Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionAsync(GPX gpx)
        {
            // Matches on file name alone, in any folder and for any user.
            var fileName = Path.GetFileName(gpx.FileName ?? gpx.OriginalFileName ?? "");
            return CollectionAsync(WhereAsync<GpxDb>(g => g.FileName == fileName && !g.IsDeleted));
        }

        public Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionAsync(string Id) => CollectionAsync(WhereAsync<GpxDb>(g => g.Id == Id && !g.IsDeleted));
        public Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionByFolderAsync(string folder) => CollectionAsync(WhereAsync<GpxDb>(g => g.Folder == folder && !g.IsDeleted));

        public Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionByFolderAsync(string folder, long userId)
        {
            var user = (int)userId;
            return CollectionAsync(WhereAsync<GpxDb>(g => g.Folder == folder && g.UserId == user && !g.IsDeleted));
        }

        public Task<MobileServiceCollection<GpxDb, GpxDb>> GetGpxDbCollectionByFolderFileAsync(string folder, string file) => CollectionAsync(WhereAsync<GpxDb>(g => g.Folder == folder && g.FileName == file && !g.IsDeleted));
        public Task SaveGpxAsync(GpxDb aGpx) => SaveAsync(aGpx);
        public Task UpdateGpxAsync(GpxDb aGpx) => SaveAsync(aGpx);

        /// <summary>
        /// The row is flagged, not removed, so the next sync can send the deletion to the cloud.
        /// </summary>
        public Task DeleteGpxAsync(GpxDb aGpx)
        {
            aGpx.IsDeleted = true;
            return SaveAsync(aGpx);
        }

        public async Task<List<string>> GetGpxFilesAsync(string aFolder) => (await GetGpxDbCollectionByFolderAsync(aFolder)).Select(g => g.FileName).Distinct().ToList();
        public async Task<List<string>> GetGpxFilesIdsAsync(string aFolder, string aFileName) => (await GetGpxDbCollectionByFolderFileAsync(aFolder, aFileName)).Select(g => g.Id).ToList();

        /// <summary>
        /// False when no row has the id; a row flagged deleted is found too, and is restored.
        /// </summary>
        public async Task<bool> UndeleteGpxDbAsync(string aId)
        {
            var gpx = (await WhereAsync<GpxDb>(g => g.Id == aId)).FirstOrDefault();
            if (gpx == null)
                return false;
            gpx.IsDeleted = false;
            await SaveAsync(gpx);
            return true;
        }

        /// <summary>
        /// Reads the whole cloud table and picks the row with the id; null when there is no cloud
        /// or no such row.
        /// </summary>
        public async Task<GpxDb> GetServerGpxAsync(string id)
        {
            var table = Cloud?.GetTable(nameof(GpxDb));
            return table == null ? null : (await table.ReadAsync()).FirstOrDefault(g => (string)g["id"] == id)?.ToObject<GpxDb>();
        }

        public async Task<List<string>> GetGPXFileNamesByFolderAsync(string folder, long userId) => (await GetGpxDbCollectionByFolderAsync(folder, userId)).Select(g => g.FileName).ToList();

        /// <summary>
        /// Writes the GPX to its file and keeps the file's bytes in the GPX's record, which is made
        /// the first time.
        /// </summary>
        public async Task TrackSave(string aFileName, GPX aGpx, bool aSilent, bool aSync)
        {
            // The file is written first, so the bytes read into the record are the new ones.
            aGpx.FileSave();
            // The record belongs to UserId, 0 when no one is signed in.
            await SaveGpxAsync(GpxRecordOf(aFileName, UserId));
            if (aSync)
                await SyncDbGPXAsync();
        }

        #endregion

        #region Styles

        public Task InsertStyleWpAsync(StyleWpDb styleWpDbStyle) => SaveAsync(styleWpDbStyle);
        public Task UpdateStyleWpAsync(StyleWpDb styleWpDbStyle) => SaveAsync(styleWpDbStyle);
        public Task DeleteStyleWpAsync(StyleWpDb styleWpDbStyle) => RemoveAsync(styleWpDbStyle);
        public async Task<List<string>> GetWpStylesIdsAsync(string wpStyleName) => (await WhereAsync<StyleWpDb>(s => s.Name == wpStyleName)).Select(s => s.Id).ToList();
        public Task InsertLineStyleAsync(StyleLineDb styleLineDb) => SaveAsync(styleLineDb);
        public Task UpdateLineStyleAsync(StyleLineDb styleLineDb) => SaveAsync(styleLineDb);
        public Task DeleteLineStyleAsync(StyleLineDb styleLineDb) => RemoveAsync(styleLineDb);

        public Task<MobileServiceCollection<StyleLineDb, StyleLineDb>> GetLineStylesAsync(LineStyle aLineStyle)
        {
            var name = aLineStyle.Name;
            return CollectionAsync(WhereAsync<StyleLineDb>(s => s.Name == name));
        }

        public async Task<List<string>> GetLineStylesIdsAsync(LineStyle aLineStyle) => (await GetLineStylesAsync(aLineStyle)).Select(s => s.Id).ToList();
        public async Task<List<string>> GetLineStylesOrderByNameAsync() => (await AllAsync<StyleLineDb>()).Select(s => s.Name).OrderBy(n => n).ToList();
        public Task<MobileServiceCollection<StyleLineDb, StyleLineDb>> GetStyleLineDbCollectionAsync(string aId) => CollectionAsync(WhereAsync<StyleLineDb>(s => s.Id == aId));
        public Task<MobileServiceCollection<StyleWpDb, StyleWpDb>> GetStyleWpDbCollectionAsync(string aId) => CollectionAsync(WhereAsync<StyleWpDb>(s => s.Id == aId));

        public Task<MobileServiceCollection<StyleWpDb, StyleWpDb>> GetStyleWpDbCollectionAsync(WpStyle aWpStyle)
        {
            var name = aWpStyle.Name;
            return CollectionAsync(WhereAsync<StyleWpDb>(s => s.Name == name));
        }

        public async Task<List<string>> GetWpStylesOrderByNameAsync() => (await AllAsync<StyleWpDb>()).Select(s => s.Name).OrderBy(n => n).ToList();

        /// <summary>
        /// Waypoint styles finish before line styles start.
        /// </summary>
        public async Task SyncStylesAsync(bool aSilent, long userId)
        {
            await SyncWpStylesAsync(userId);
            await SyncLineStylesAsync(userId);
        }

        public Task SyncWpStylesAsync(bool aSilent) => SyncWpStylesAsync(UserId);
        public Task SyncLineStylesAsync(bool aSilent) => SyncLineStylesAsync(UserId);
        public async Task<StyleLineDb> GetStyleLineDbFromDbAsync(string aId) => (await WhereAsync<StyleLineDb>(s => s.Id == aId)).FirstOrDefault();
        public async Task<StyleWpDb> GetStyleWpDbFromDbAsync(string aId) => (await WhereAsync<StyleWpDb>(s => s.Id == aId)).FirstOrDefault();

        #endregion

        #region My maps

        /// <summary>
        /// Every row is written in one transaction, each replacing any row with the same key.
        /// </summary>
        public Task SaveMyCoveragesAsync(List<MyCoverageDb> myCoverageDbs)
        {
            lock (_connection)
                _connection.RunInTransaction(() => myCoverageDbs.ForEach(c => _connection.InsertOrReplace(c)));
            return Task.CompletedTask;
        }

        public Task SaveMyMapsAsync(List<MyMapsDb> myMapsDbs)
        {
            lock (_connection)
                _connection.RunInTransaction(() => myMapsDbs.ForEach(m => _connection.InsertOrReplace(m)));
            return Task.CompletedTask;
        }

        public Task<List<MyCoverageDb>> GetMyCoveragesAsync() => AllAsync<MyCoverageDb>();
        public Task<List<MyMapsDb>> GetMyMapsAsync() => AllAsync<MyMapsDb>();
        public async Task<MyMapsDb> GetMyMapDbAsync(string mapId) => (await WhereAsync<MyMapsDb>(m => m.MapId == mapId)).FirstOrDefault();

        #endregion

        #region Map images

        /// <summary>
        /// The points of a grid over the image, with the height at each of them.
        /// </summary>
        public async Task<OMN3.macOS.Map.GridData> GetGrid(OMN3.Map.MapRect mapRect, SkiaSharp.SKRect drawRect)
        {
            // The grid lines and points come from the rectangle and the drawing area.
            var grid = await OMN3.macOS.Map.DrawGridTextLogoOnMap.GetLinesAndPoints(drawRect, mapRect);
            for (var i = 0; i < grid.tRes.Count; i++)
            {
                var point = grid.tRes[i];
                // A point with no datum value gets 0; each updated point is written back into the
                // list.
                point.Value = (await ALVATIA.Grids.GPs.GpsManager.GetGpDatumAsync(point.Longitude, point.Latitude))?.value ?? 0;
                grid.tRes[i] = point;
            }
            // The label lists are thinned to every tenth column and row.
            grid.tPointsListX = EveryTenth(grid.tPointsListX);
            grid.tPointsListY = EveryTenth(grid.tPointsListY);
            return grid;
        }

        /// <summary>
        /// The points on every tenth column and row of the points.
        /// </summary>
        private static List<Tuple<TelreTra.OGrids.OPoint, string>> EveryTenth(List<Tuple<TelreTra.OGrids.OPoint, string>> points)
        {
            // Takes the distinct integer coordinates in order and keeps positions 5, 15, 25 and so
            // on; for example, 23 distinct columns keep positions 5 and 15.
            List<int> Lines(Func<TelreTra.OGrids.OPoint, float> key) => points.Select(p => (int)key(p.Item1)).Distinct().OrderBy(v => v).Where((v, i) => i % 10 == 5).ToList();
            var columns = Lines(p => p.X);
            var rows = Lines(p => p.Y);
            // A point stays only when both its column and its row were chosen.
            return points.Where(p => columns.Contains((int)p.Item1.X) && rows.Contains((int)p.Item1.Y)).ToList();
        }

        #endregion

        #region Open GPX databases

        public ID GetOpenIdFromPath(string aName)
        {
            // Matches the name built from each GPX's original file name; null when none matches.
            return GPXManager.GPXS.FirstOrDefault(g => FileSystem.createNamefromXml(g.OriginalFileName) == aName)?.Id;
        }

        /// <summary>
        /// The GPX of that id is no longer shown as selected.
        /// </summary>
        public void SetClosedUITrue(string aId)
        {
            // Ids are compared as text, and every GPX whose id matches is deselected.
            foreach (var gpx in GPXManager.GPXS.Where(g => g.Id?.ToString() == aId))
                gpx.IsSelected = false;
        }

        #endregion
    }
}
