/*
 * Keeps the maps offered to one user as a flat list in which a product row comes before the maps
 * of that product, and tracks the download status of each. The list is filled from the database on
 * the first call to VisibleMaps, and the stored statuses are then checked against the files on
 * disk. Downloads and updates go through a queue that a single loop works through one map at a
 * time; after each step it recomputes the product statuses and writes every known status back to
 * the database. The list and the queue are guarded by a monitor lock, and a static semaphore keeps
 * loading and product status checks from overlapping.
 */
using TelreTra.Interfaces;
using TelreTra.DataObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMN3.macOS.Map;
using TelreTra.Definitions;
using TelreTra.Managers;
using TelreTra.Map;
using TelreTra.Map.Connectivity;
using TelreTra.Maps.MyMaps;

namespace TelreTra.Services
{
    public class MyMapsService : IMyMapsService
    {
        /// <summary>
        /// Shared by every instance because it is static. It is held across awaits, which a monitor
        /// lock cannot be, and it is not reentrant, so a caller that already holds it must pass
        /// mapServiceLocked as true.
        /// </summary>
        private static readonly SemaphoreSlim Access = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Guards _myMaps and _queue; every read or change of either takes it, and no await happens
        /// while it is held.
        /// </summary>
        private static readonly object readWriteLock = new object();

        /// <summary>
        /// Holds product rows (IsProduct true) and map rows; the maps of a product are found by
        /// matching ProductName, not by their position.
        /// </summary>
        private List<Map.Map> _myMaps = new List<Map.Map>();

        /// <summary>
        /// The maps waiting for their download or update, first in line first.
        /// </summary>
        private readonly List<Map.Map> _queue = new List<Map.Map>();

        /// <summary>
        /// 1 while an EnqueueAsync loop is running, else 0; it is set and cleared only through
        /// Interlocked.Exchange.
        /// </summary>
        private int _processing;

        private readonly ITileIOService _tileIOService;
        private readonly IFilePathService _filePathService;
        private readonly IDatabaseService _databaseService;

        private Coverage _coverage;

        public MyMapsService(ITileIOService tileIOService, IFilePathService filePathService, IDatabaseService databaseService)
        {
            _tileIOService = tileIOService;
            _filePathService = filePathService;
            _databaseService = databaseService;
            // Registers this instance as the MyMaps of CoordinadorDescargas.Current, so the last
            // instance built replaces any earlier one there.
            CoordinadorDescargas.Current.MyMaps = this;
        }

        /// <summary>
        /// The user whose maps are offered; maps of user 0 are offered to everyone.
        /// </summary>
        public int UserId { get; set; }

        // Allow the selected coverage to be set and it's maptypeid to get to the list of maps
        public Coverage SelectedMapCoverage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _coverage; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _coverage = value; }
        }

        /// <summary>
        /// A map built from the record of a map the map server offers.
        /// </summary>
        public static Map.Map ToMap(OMN3Map record) => new Map.Map
        {
            MapId = record.Id,
            MapName = record.MapName,
            ProductName = record.ProductName,
            MapTypeId = record.MapTypeId,
            Coverage = Coverage.FromBytes(record.Polygons)
        };

        /// <summary>
        /// Reads the maps offered to the user, one product row before the maps of each product,
        /// with the statuses saved for them.
        /// </summary>
        private async Task LoadAsync()
        {
            // Records flagged Deleted are dropped before the list is built and before they are
            // handed to DataManager under "Map" and UserId.
            var records = (await _databaseService.GetUserMapsAsync(UserId)).Where(r => !r.Deleted).ToList();
            DataManager.GetInstance().Put("Map", UserId, records);
            var saved = await _databaseService.GetMyMapsAsync();
            // The database reads above happen before the semaphore is taken, so they do not hold
            // up other status checks.
            await Access.WaitAsync();
            try
            {
                lock (readWriteLock)
                {
                    _myMaps.Clear();
                    // GroupBy keeps products in the order of their first record, and each product
                    // row takes its MapTypeId from that first record.
                    foreach (var product in records.GroupBy(r => r.ProductName))
                    {
                        _myMaps.Add(new Map.Map { IsProduct = true, IsVisible = true, ProductName = product.Key, MapName = product.Key, MapTypeId = product.First().MapTypeId });
                        foreach (var record in product)
                        {
                            var map = ToMap(record);
                            // A record of user 0 or of the current user may be downloaded; for
                            // example, with UserId 7, a record of user 7 gets permission and a
                            // record of user 3 does not.
                            map.PermissionToDownloadMap = record.UserId == 0 || record.UserId == UserId;
                            var bytes = saved.FirstOrDefault(m => m.MapId == map.MapId)?.MyMapsBytes;
                            // A map with no saved bytes counts as NotDownloaded; otherwise the
                            // status is read from the UTF-8 JSON that SaveMapStatusesAsync wrote.
                            map.Status = bytes == null ? MapStatus.NotDownloaded : JsonConvert.DeserializeObject<StatusInfo>(System.Text.Encoding.UTF8.GetString(bytes)).Status;
                            _myMaps.Add(map);
                        }
                    }

                    foreach (var map in _myMaps)
                    {
                        map.Attach(this, _tileIOService, _filePathService);
                    }
                }

                // Runs after the monitor lock is released because it awaits, and passes true
                // because this method already holds the semaphore; waiting on it again would never
                // return.
                foreach (var product in _myMaps.Where(m => m.IsProduct).ToList())
                {
                    product.Status = await ProductStatusAsync(product, true);
                }
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// The tile stores the map server has within the coverage of the map of that name and type.
        /// </summary>
        public async IAsyncEnumerable<Slot> GetTilesByMapIdAndLidarsAsync(string mapName, int mapTypeId)
        {
            Map.Map map;
            lock (readWriteLock)
                map = _myMaps.FirstOrDefault(m => !m.IsProduct && m.MapName == mapName && m.MapTypeId == mapTypeId);
            // Yields nothing when no map has that name and type or when the map has no coverage.
            if (map?.Coverage == null)
            {
                yield break;
            }

            foreach (var gridId in await _tileIOService.FileNames(map.Coverage, mapTypeId, CancellationToken.None))
            {
                yield return new Slot { GridId = gridId };
            }
        }

        private List<Map.Map> MapsOf(Map.Map product)
        {
            lock (readWriteLock)
                return _myMaps.Where(m => !m.IsProduct && m.ProductName == product.ProductName).ToList();
        }

        private bool IsQueued(Map.Map map)
        {
            lock (readWriteLock)
                return _queue.Contains(map);
        }

        /// <summary>
        /// Checks in order, so a map that is downloading reports Downloading whatever its
        /// DownloadStatus is.
        /// </summary>
        private static MapStatus StatusOf(Map.Map map) =>
            map.MapDownloading ? MapStatus.Downloading :
            map.DownloadStatus == DownloadStatus.DONE ? MapStatus.Downloaded :
            map.DownloadStatus == DownloadStatus.IN_PROGRESS ? MapStatus.Partial : MapStatus.NotDownloaded;

        private static bool IsInstalled(Map.Map map) =>
            map.Status == MapStatus.Downloaded || map.Status == MapStatus.Partial;

        public async Task<ObservableCollection<Map.Map>> VisibleMaps()
        {
            // An empty list counts as not loaded, so a user with no maps is reloaded on every
            // call, and Reset brings about a fresh load.
            if (!IsServiceLoaded())
            {
                await LoadAsync();
                await VerifyInstalledAsync();
            }

            // Product rows are created visible, and map rows show only while their product is
            // expanded.
            lock (readWriteLock)
                return new ObservableCollection<Map.Map>(_myMaps.Where(m => m.IsVisible));
        }

        /// <summary>
        /// Marks which tile stores are on disk of the maps saved as installed or as downloading,
        /// whose download the program may have ended; a map whose stores the map server does not
        /// list keeps the status saved.
        /// </summary>
        private async Task VerifyInstalledAsync()
        {
            List<Map.Map> maps;
            lock (readWriteLock)
                maps = _myMaps.Where(m => !m.IsProduct && (IsInstalled(m) || m.Status == MapStatus.Downloading)).ToList();
            foreach (var map in maps)
            {
                await map.OnVerifyAsync(false);
                if (map.Slots.Count > 0)
                {
                    await SetProductDownloadStatusAsync(map);
                }
            }

            // Saved once after every map is checked, so statuses corrected above are written to
            // the database.
            await SaveMapStatusesAsync();
        }

        public bool IsServiceLoaded()
        {
            lock (readWriteLock)
                return _myMaps.Count > 0;
        }

        public Task ExpandCollapseItemAsync(Map.Map product)
        {
            // Applies the new expanded state of the product to each of its maps, so VisibleMaps
            // shows or hides them together.
            product.IsExpanded = !product.IsExpanded;
            foreach (var map in MapsOf(product))
            {
                map.IsVisible = product.IsExpanded;
            }

            return Task.CompletedTask;
        }

        public Task<Map.Map> GetProductMapAsync(Map.Map map)
        {
            lock (readWriteLock)
                return Task.FromResult(_myMaps.FirstOrDefault(m => m.IsProduct && m.ProductName == map.ProductName));
        }

        public async Task<MapStatus> ProductStatusAsync(Map.Map map, bool mapServiceLocked = false)
        {
            if (!map.IsProduct)
            {
                return map.Status;
            }

            if (!mapServiceLocked)
            {
                await Access.WaitAsync();
            }

            try
            {
                // For example, [Downloaded, NotDownloaded] reaches none of the first three returns
                // and gives Partial; a product with no maps passes the All check on an empty list
                // and gives NotDownloaded.
                var statuses = MapsOf(map).Select(m => m.Status).ToList();
                if (statuses.Contains(MapStatus.Downloading))
                    return MapStatus.Downloading;
                if (statuses.Count > 0 && statuses.All(s => s == MapStatus.Downloaded))
                    return MapStatus.Downloaded;
                // Unknown counts as NotDownloaded, so after RemoveStatuses every product reads
                // NotDownloaded.
                if (statuses.All(s => s == MapStatus.NotDownloaded || s == MapStatus.Unknown))
                    return MapStatus.NotDownloaded;
                return MapStatus.Partial;
            }
            finally
            {
                if (!mapServiceLocked)
                {
                    ReleaseLock();
                }
            }
        }

        public async Task SetProductDownloadStatusAsync(Map.Map map, bool mapServiceLocked = false)
        {
            if (!map.IsProduct)
            {
                // A map row takes its status from its live download state before its product's
                // status is worked out from all its maps.
                map.Status = StatusOf(map);
            }

            var product = map.IsProduct ? map : await GetProductMapAsync(map);
            if (product != null)
            {
                product.Status = await ProductStatusAsync(product, mapServiceLocked);
            }
        }

        /// <summary>
        /// The queued check matters because a map stays at the head of the queue until its download
        /// ends.
        /// </summary>
        public Task<bool> CanDownloadAsync(Map.Map map) =>
            Task.FromResult(!map.IsProduct && map.PermissionToDownloadMap && !map.MapDownloading && !IsQueued(map)
                            && map.Status != MapStatus.Downloaded);

        public Task<bool> CanUpdateAsync(Map.Map map) =>
            Task.FromResult(!map.IsProduct && map.PermissionToDownloadMap && !map.MapDownloading && !IsQueued(map)
                            && IsInstalled(map));

        public Task<bool> CanRemoveAsync(Map.Map map) =>
            Task.FromResult(!map.IsProduct && !map.MapDownloading && !IsQueued(map) && IsInstalled(map));

        public Task<bool> CanCancelAsync(Map.Map map) =>
            Task.FromResult(map.MapDownloading || IsQueued(map));

        public async Task DownloadAsync(Map.Map map)
        {
            if (await CanDownloadAsync(map))
            {
                await EnqueueAsync(map);
            }
        }

        public async Task UpdateAsync(Map.Map map)
        {
            if (await CanUpdateAsync(map))
            {
                await EnqueueAsync(map);
            }
        }

        public Task VerifyAsync(Map.Map map) => map.OnVerifyAsync(true);

        public async Task RemoveAsync(Map.Map map)
        {
            if (await CanRemoveAsync(map))
            {
                await map.OnRemoveAsync(true);
            }
        }

        /// <summary>
        /// Queues the map and, unless the queue is already being worked through, downloads the
        /// queued maps one after another.
        /// </summary>
        private async Task EnqueueAsync(Map.Map map)
        {
            lock (readWriteLock)
                _queue.Add(map);
            // Exchange returns the old value, so only the caller that turns 0 into 1 runs the
            // loop; any other caller only adds its map, and the running loop reaches it because it
            // reads the head of the queue each time.
            if (Interlocked.Exchange(ref _processing, 1) == 1)
            {
                return;
            }

            try
            {
                while (GetMapToProcess() is Map.Map next)
                {
                    // The download is started but not awaited yet, so the statuses can be
                    // recomputed and saved while it runs.
                    var download = next.OnUpdateAsync(false);
                    await SetProductDownloadStatusAsync(next);
                    await SaveMapStatusesAsync();
                    await download;
                    // The map leaves the queue only after its download finishes, so
                    // GetMapToProcess keeps returning it until then.
                    lock (readWriteLock)
                        _queue.Remove(next);
                    await SetProductDownloadStatusAsync(next);
                }

                await SaveMapStatusesAsync();
            }
            finally
            {
                // Cleared in finally, so a failed download does not leave the flag stuck at 1.
                Interlocked.Exchange(ref _processing, 0);
            }
        }

        public Map.Map GetMapToProcess()
        {
            lock (readWriteLock)
                return _queue.FirstOrDefault();
        }

        public bool IsProcessing() => _processing == 1;

        public bool HasProcessingToDo()
        {
            lock (readWriteLock)
                return _queue.Count > 0;
        }

        public Task<bool> IsDownloadingAsync()
        {
            lock (readWriteLock)
                return Task.FromResult(_myMaps.Any(m => m.MapDownloading));
        }

        public Task<Map.Map> GetMapBeingDownloadedAsync()
        {
            lock (readWriteLock)
                return Task.FromResult(_myMaps.FirstOrDefault(m => m.MapDownloading));
        }

        /// <summary>
        /// The next map to download: the first queued, else the first left partly downloaded.
        /// </summary>
        public async Task<Map.Map> GetMapForDownloadAsync()
        {
            // Queued maps come first; partly downloaded maps are offered only when the queue is
            // empty.
            if (GetMapToProcess() is Map.Map queued)
            {
                return queued;
            }

            List<Map.Map> maps;
            lock (readWriteLock)
                maps = _myMaps.Where(m => m.Status == MapStatus.Partial).ToList();
            // Product rows can also be Partial, but CanDownloadAsync turns them down, so only map
            // rows are returned.
            foreach (var map in maps)
            {
                if (await CanDownloadAsync(map))
                {
                    return map;
                }
            }

            return null;
        }

        public Task CancelAllDownloadsAsync(Map.Map map = null)
        {
            List<Map.Map> maps;
            lock (readWriteLock)
            {
                // Without a map, every map that is downloading or queued is cancelled; with one,
                // only that map is cancelled.
                maps = map == null ? _myMaps.Where(m => m.MapDownloading || _queue.Contains(m)).ToList() : new List<Map.Map> { map };
                // The maps leave the queue before their cancel commands run, so the EnqueueAsync
                // loop does not start them afterwards.
                _queue.RemoveAll(maps.Contains);
            }

            foreach (var cancelled in maps)
            {
                cancelled.CommandCancel.Execute(null);
            }

            return Task.CompletedTask;
        }

        public Task<List<Coverage>> InstalledCoverages(int mapTypeId, string excludeMapId = "")
        {
            lock (readWriteLock)
                return Task.FromResult(_myMaps
                    .Where(m => !m.IsProduct && m.MapTypeId == mapTypeId && m.MapId != excludeMapId && (IsInstalled(m) || m.MapDownloading))
                    .Select(m => m.Coverage).ToList());
        }

        /// <summary>
        /// The coverage of a map, or of all the maps of a product.
        /// </summary>
        public Task<Coverage> GetMyMapCoverage(Map.Map map) =>
            Task.FromResult(map.IsProduct ? new Coverage(MapsOf(map).SelectMany(m => m.Coverage.Polygons).ToList()) : map.Coverage);

        /// <summary>
        /// The coverage of the downloaded maps among the maps given, to show as a layer of that name.
        /// </summary>
        public Task<Coverage> GetMyMapCompletedLayer(string layerName, IEnumerable<Map.Map> maps) =>
            Task.FromResult(new Coverage(maps.Where(m => !m.IsProduct && m.Status == MapStatus.Downloaded).SelectMany(m => m.Coverage.Polygons).ToList()));

        /// <summary>
        /// Saves the status of every map whose status is known, in its MyMapsDb record.
        /// </summary>
        public async Task SaveMapStatusesAsync()
        {
            // The records are built under the lock and then saved outside it, so the database
            // write does not block readers of the list.
            List<MyMapsDb> records;
            lock (readWriteLock)
                records = _myMaps.Where(m => !m.IsProduct && m.Status != MapStatus.Unknown).Select(m => new MyMapsDb
                {
                    Id = m.MapId,
                    MapId = m.MapId,
                    mapName = m.MapName,
                    ProductName = m.ProductName,
                    MapTypeId = m.MapTypeId,
                    PermissionToDownloadMap = m.PermissionToDownloadMap,
                    Coverage = m.Coverage?.ToBytes(),
                    MyMapsBytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                        new StatusInfo(m.MapId, m.MapTypeId, m.Status, m.TotalSize, m.TotalSizeOnDisk)))
                }).ToList();
            await _databaseService.SaveMyMapsAsync(records);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            lock (readWriteLock)
            {
                // Only the list and the selected coverage are cleared; the queue and the
                // processing flag stay as they are.
                if (_myMaps != null && _myMaps.Count > 0)
                {
                    _myMaps.Clear();
                }

                _coverage = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStatuses()
        {
            lock (readWriteLock)
            {
                foreach (var map in _myMaps)
                {
                    // Unknown statuses are not saved by SaveMapStatusesAsync and read as
                    // NotDownloaded in ProductStatusAsync.
                    map.Status = Maps.MyMaps.MapStatus.Unknown;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseLock(
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
            // Each call releases one semaphore count, so it must pair with exactly one WaitAsync.
            Access.Release();
        }
    }
}
