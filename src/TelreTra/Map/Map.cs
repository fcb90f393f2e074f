/*
 * Map is a bindable model for one map or product row: its commands are built in the constructor
 * and bound to private handlers, and property changes are raised through SetProperty. Tile slots
 * are kept in a concurrent dictionary keyed by grid id, and the totals, the success count and the
 * download status are all derived from it. Slots are filled from the map index, and the grid ids
 * are then matched against local .db3 lidar files. A lazy scan of the tiles folder separately
 * lists the .db3 names already stored for this map type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TelreTra.Extensions;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using SYS = System.IO;


using System.Collections.Concurrent;
using System.Threading;
using TelreTra.Map.Slots;
using System.Threading.Tasks.Dataflow;
using Nito.AsyncEx;
using TelreTra.Models;
using TelreTra.Definitions;

namespace TelreTra.Map
{
    public partial class Map : BaseModel
    {
        private Command commandDownload;
        public Command CommandDownload
        {
            get => commandDownload;
            set => SetProperty(ref commandDownload, value);
        }

        private Command commandViewMap;
        public static event Action RunProcessOnMap;

        public Command CommandViewMap
        {
            get => commandViewMap;
            set => SetProperty(ref commandViewMap, value);
        }

        private Command commandUpdate;
        public static event Action ActionUpdate;

        public Command CommandUpdate
        {
            get => commandUpdate;
            set => SetProperty(ref commandUpdate, value);
        }

        private Command commandVerify;
        public Command CommandVerify
        {
            get => commandVerify;
            set => SetProperty(ref commandVerify, value);
        }

        private Command commandRemove;
        public Command CommandRemove
        {
            get => commandRemove;
            set => SetProperty(ref commandRemove, value);
        }

        private Command commandCancel;
        public Command CommandCancel
        {
            get => commandCancel;
            set => SetProperty(ref commandCancel, value);
        }

        /// <summary>
        /// The AsyncLazy runs its scan only on the first await of this instance and caches the list
        /// after that; the setter also copies the instance to DbFileNames2.
        /// </summary>
        private Nito.AsyncEx.AsyncLazy<List<string>> dbFileNames;
        private Nito.AsyncEx.AsyncLazy<List<string>> DbFileNames
        {
            get => dbFileNames;
            set
            {
                SetProperty(ref dbFileNames, value);
                DbFileNames2 = value;
            }
        }
        #region PlatformDependent
        private void OnView()
        {
            OnViewMap?.Invoke(this);
        }
        #endregion
        public MapTileDownloadedDelegate TileDownloaded;
        public delegate Task MapTileDownloadedDelegate(Map map);
        public delegate Task ViewMapDelegate(Map map);
        public static ViewMapDelegate OnViewMap;


        #region Constructor

        /// <summary>
        /// Download is raised through the static RunProcessOnMap event, which takes no arguments,
        /// so the handler is shared by every Map and is not told which map sent it.
        /// </summary>
        public Map()
        {
            if (CommandDownload == null)
            {
                CommandDownload = new Command(() => RunProcessOnMap?.Invoke());
            }

            if (CommandViewMap == null)
            {
                CommandViewMap = new Command(OnView);
            }

            if (CommandUpdate == null)
            {
                CommandUpdate = new Command(OnUpdate);
            }

            if (CommandVerify == null)
            {
                CommandVerify = new Command(OnVerify);
            }

            if (CommandRemove == null)
            {
                this.CommandRemove = new Command(OnRemove);
            }

            if (CommandCancel == null)
            {
                this.CommandCancel = new Command(OnCancel);
            }

            if (this.DbFileNames == null)
            {
                // Creates TilesPath if needed, then lists *.db3 files recursively under
                // TilesPath/MapTypeId and returns their names without extension. For example, with
                // MapTypeId 3, the file tiles/3/x/B12.db3 gives "B12". It returns null, not an
                // empty list, when there is no service, the path is empty or the map folder is
                // missing.
                this.DbFileNames = new AsyncLazy<List<string>>(async () =>
                {
                    TelreTra.Interfaces.IFilePathService filePathService = _filePathService;
                    if (!(filePathService.IsNull()) && !string.IsNullOrEmpty(filePathService.TilesPath))
                    {
                        if (!System.IO.Directory.Exists(filePathService.TilesPath))
                        {
                            System.IO.Directory.CreateDirectory(filePathService.TilesPath);
                        }

                        // A tiles folder created just above has no map subfolder yet, so the first
                        // run in that case returns null.
                        if (System.IO.Directory.Exists(filePathService.TilesPath))
                        {
                            var mapFolderPath = System.IO.Path.Combine(filePathService.TilesPath, $"{this.MapTypeId}");
                            if (System.IO.Directory.Exists(mapFolderPath))
                            {
                                var lstDbfileFullpath =
                                    System.IO.Directory.GetFiles(mapFolderPath, "*.db3", System.IO.SearchOption.AllDirectories);
                                if (!lstDbfileFullpath.IsNull())
                                {
                                    var lstDbFilenames = lstDbfileFullpath.Select(f => System.IO.Path.GetFileNameWithoutExtension(f));
                                    return lstDbFilenames.ToList();
                                }

                                return null;
                            }

                            return null;
                        }

                        return null;
                    }

                    return null;
                });
            }
        }
        #endregion
        private TelreTra.Interfaces.ITileIOService _tileIOService;

        private TelreTra.Interfaces.ITileIOService TileIOService
        {
            get
            {

                return this._tileIOService;
            }
        }

        #region Model Properties
        private string mapId;
        public string MapId
        {
            get => mapId;
            set => SetProperty(ref mapId, value);
        }

        private int mapTypeId;
        public int MapTypeId
        {
            get => mapTypeId;
            set => SetProperty(ref mapTypeId, value);
        }

        private bool permissionToDownloadMap;
        public bool PermissionToDownloadMap
        {
            get => permissionToDownloadMap;
            set
            {

                SetProperty(ref permissionToDownloadMap, value);


            }
        }

        private OMN3.macOS.Map.Coverage _coverage;

        public OMN3.macOS.Map.Coverage Coverage
        {
            get => _coverage;
            set => SetProperty(ref _coverage, value);
        }


        private string mapName;
        public string MapName
        {
            get => mapName;
            set => SetProperty(ref mapName, value);
        }

        private string productName;
        public string ProductName
        {
            get => productName;
            set => SetProperty(ref productName, value);
        }

        /// <summary>
        /// TotalSize counts every slot, while TotalSizeOnDisk counts only SUCCESS slots. For
        /// example, a 100-byte SUCCESS slot and a 50-byte IN_PROGRESS slot give 150 and 100.
        /// </summary>
        [JsonIgnore]
        public long TotalSize => Slots.Sum(s => s.Size);

        [JsonIgnore]
        public long TotalSizeOnDisk => Slots.Where(s => s.SlotStatus == SlotStatus.SUCCESS).Sum(s => s.Size);

        private bool isExpanded;
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                // Expanded is derived from IsExpanded, so its change has to be raised here by
                // hand.
                SetProperty(ref isExpanded, value);
                OnPropertyChanged(nameof(Expanded));
            }
        }

        private bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        private bool isProduct;
        public bool IsProduct
        {
            get => isProduct;
            set => SetProperty(ref isProduct, value);
        }

        [JsonIgnore]
        public string Expanded => IsExpanded ? "-" : "+";

        /// <summary>
        /// Current status of the download
        /// </summary>
        private DownloadStatus downloadStatus;
        /// <summary>
        /// The setter is private, so the status changes only through the StatusMessage setter and
        /// OnRemove.
        /// </summary>
        public DownloadStatus DownloadStatus
        {
            get => downloadStatus;
            private set => SetProperty(ref downloadStatus, value);
        }

        /// <summary>
        /// download action times
        /// </summary>
        public DateTime ActionTime { set; get; }

        private string _statusInformation;
        public string StatusInformation
        {
            set => SetProperty(ref _statusInformation, value);
        }
        #endregion

        #region Properties
        private System.Random random;

        /// <summary>
        /// Status message
        /// </summary>
        private string _statusMessage;
        public string StatusMessage
        {
            private set
            {
                // The status is set with the message: DONE once every slot succeeded, else
                // IN_PROGRESS. It is set before the message property changes, so handlers of the
                // message change already see the new status.
                DownloadStatus = !_slots.IsEmpty && _slots.Values.All(s => s.SlotStatus == SlotStatus.SUCCESS) ? DownloadStatus.DONE :
                DownloadStatus.IN_PROGRESS;
                // The message is stored with the success count appended, e.g. "Downloading 40%
                // (3/5)". An empty slot dictionary still yields IN_PROGRESS, because DONE requires
                // at least one slot.
                SetProperty(ref _statusMessage, $"{value} ({Count})");
            }
            get => _statusMessage;
        }

        private CancellationTokenSource _cts;

        private ActionBlock<string> _checkFilesForDownload;

        private ActionBlock<string> _downloadBlockDb3s;

        /// <summary>
        /// Map tile collection
        /// </summary>
        private readonly ConcurrentDictionary<string, Slot> _slots = new ConcurrentDictionary<string, Slot>();

        private string FileExtension => ".db3";

        /// <summary>
        /// Reports succeeded slots over all slots, read again from the dictionary's current values
        /// on every call.
        /// </summary>
        private string Count => $"{_slots.Values.Count(s => s.SlotStatus == SlotStatus.SUCCESS)}/{_slots.Values.Count()}";
        #endregion

        #region Available Methods

        /// <summary>Cancels download process</summary>

        private void OnCancel()
        {
            // _cts is null until a local file check has run, so the call is null-conditional.
            // Cancelling reaches only work that observes the latest token source.
            MapDownloading = false;
            _cts?.Cancel();
        }

        /// <summary>
        /// The percent is rounded to no decimals, so 37.6 shows as "Downloading 38%". Setting
        /// StatusMessage also recomputes DownloadStatus, and listeners get the raw pct together
        /// with the map-name-prefixed text.
        /// </summary>
        private Task OnTileDownloading(string bloburl, float pct)
        {
            StatusMessage = $"Downloading {pct:0}%";
            DownloadProgress?.Invoke(pct, $"{MapName}: {StatusMessage}");
            return Task.CompletedTask;
        }

        private async Task OnMyMapsTileNameDownloaded(string fileName)
        {
            await Task.Run(() => { });
        }


        /// <summary>
        /// Updates map files status, used when user updates map set
        /// </summary>
        private void OnUpdate()
        {
            // The update runs on the thread pool, so the command returns at once without waiting
            // for it.
            Task.Run(() => OnUpdateAsync(true));
        }

        /// <summary>
        /// Check file consistency
        /// </summary>
        private void OnVerify() => OnVerifyAsync(true).ConfigureAwait(false);

        /// <summary>
        /// Remove from disk and delete from db
        /// </summary>
        private async void OnRemove()
        {
            // The status is reset to NOT_DOWNLOAD only after removal completes. If removal throws,
            // the previous status stays.
            await OnRemoveAsync(true);
            DownloadStatus = DownloadStatus.NOT_DOWNLOAD;
        }

        #endregion

        public override string ToString()
        {
            // Product rows show the expand marker and product name; map rows are indented and show
            // the bytes on disk. While in progress, the slots still downloading are appended,
            // using each slot's ToString.
            var res = IsProduct ? $"{Expanded} {ProductName}: {Status}" : $"  {MapName}: {Status}, {TotalSizeOnDisk} bytes";
            if (DownloadStatus.IN_PROGRESS == DownloadStatus)
            {
                var remaining = string.Join(", ", _slots.Values.Where(o => o.SlotStatus == SlotStatus.IN_PROGRESS));
                return $"{res} -> {StatusMessage} = ({remaining})";
            }
            else
            {
                return $"{res} -> {StatusMessage}";
            }
        }

        /// <summary>
        /// Fetches the tiles for this map name and type, registers each in _slots, then returns the
        /// grid ids that also exist as local .db3 files. For example, ids {A,B,C} and local A.db3
        /// and D.db3 give [A].
        /// </summary>
        private async Task<List<string>> OnDbAvailableOnlineCheckAsync()
        {
            var tileMaps = await _mapIndex.GetTilesByMapIdAndLidarsAsync(MapName, MapTypeId).ToListAsync();

            // With no online tiles, neither _slots nor the local files are touched.
            if (!tileMaps.Any())
            {
                return new List<string>();
            }

            foreach (var tileMap in tileMaps)
            {
                // TryAdd keeps the first slot for a grid id, so repeated checks or duplicate ids
                // do not replace existing slots or their status.
                _slots.TryAdd(tileMap.GridId, tileMap);
            }

            var gridIds = tileMaps.Select(f => f.GridId).ToList();
            // The lidar file filter is deferred, so its file-system checks run here, at ToList.
            var db3FileNames = GetDb3FileNamesByAvailableLidarFiles().ToList();
            // Intersect removes duplicates and keeps the order of the local names.
            return db3FileNames.Intersect(gridIds).ToList();
        }


        /// <summary>
        /// Gets all file names w/o extensions
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> GetDb3FileNamesByAvailableLidarFiles()
        {
            // Every call replaces the token source that OnCancel cancels.
            this._cts = new CancellationTokenSource();

            var filepathDb3Files = this.OnRetrieveDb3Files();
            
            var dbnames = filepathDb3Files
                .Select(f => SYS.Path.GetFileNameWithoutExtension(f));

            return dbnames;
        }

        private IEnumerable<string> OnRetrieveDb3Files()
        {
            // Keeps only paths that exist and end in .db3, ignoring case. AsParallel without
            // AsOrdered means the result order is not guaranteed.
            var filepathDb3Files = LidarFiles
                .AsParallel()
                .Where(
                    f => SYS.File.Exists(f) && SYS.Path.GetExtension(f)
                                           .EqualsIgnoringCase(FileExtension))
                .Select(f => f);
            return filepathDb3Files;
        }
    }
}
