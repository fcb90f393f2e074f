using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Nito.AsyncEx;
using TelreTra.Definitions;
using TelreTra.Interfaces;
using TelreTra.Map.Slots;
using TelreTra.Maps.MyMaps;
using TelreTra.Services;
using SYS = System.IO;

namespace TelreTra.Map
{
    public partial class Map
    {
        private IFilePathService _filePathService;

        /// <summary>
        /// Lists the tile stores the map server has for a map.
        /// </summary>
        private MyMapsService _mapIndex;

        private AsyncLazy<List<string>> DbFileNames2 { get; set; }

        /// <summary>
        /// Raised as a tile store of a map downloads, with the percentage of the store that is in
        /// and the map's name and status.
        /// </summary>
        public static event Action<double, string> DownloadProgress;

        private MapStatus status;
        public MapStatus Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        private bool mapDownloading;
        public bool MapDownloading
        {
            get => mapDownloading;
            private set => SetProperty(ref mapDownloading, value);
        }

        /// <summary>
        /// One slot per tile store of the map.
        /// </summary>
        public ICollection<Slot> Slots => _slots.Values;

        /// <summary>
        /// Where each tile store of the map is kept, whether it is there yet or not.
        /// </summary>
        private IEnumerable<string> LidarFiles => _slots.Keys.Select(StorePath);

        private string StorePath(string gridId) =>
            SYS.Path.Combine(_filePathService.TilesPath, $"{MapTypeId}", gridId + FileExtension);

        /// <summary>
        /// Hands the map the services its tile stores are listed, fetched and kept with.
        /// </summary>
        internal void Attach(MyMapsService mapIndex, ITileIOService tileIOService, IFilePathService filePathService)
        {
            _mapIndex = mapIndex;
            _tileIOService = tileIOService;
            _filePathService = filePathService;
        }

        /// <summary>
        /// Marks the tile stores that are on disk, then downloads the others the map server has.
        /// </summary>
        internal async Task OnUpdateAsync(bool saveStatus)
        {
            MapDownloading = true;
            try
            {
                await CheckSlotsAsync();
                if (_slots.IsEmpty)
                {
                    throw new InvalidOperationException("the map server lists no tile stores for the map");
                }

                if (!MapDownloading)
                {
                    _cts.Cancel();
                }

                var token = _cts.Token;
                StatusMessage = "Downloading";
                _downloadBlockDb3s = new ActionBlock<string>(async gridId =>
                {
                    await TileIOService.DownloadDb3Async(gridId, MapTypeId, OnTileDownloading, FileExtension, token);
                    SetSlot(_slots[gridId], SYS.File.Exists(StorePath(gridId)));
                    StatusMessage = "Downloading";
                    if (TileDownloaded != null)
                    {
                        await TileDownloaded(this);
                    }
                }, new ExecutionDataflowBlockOptions { CancellationToken = token });

                foreach (var slot in _slots.Values.Where(s => s.SlotStatus != SlotStatus.SUCCESS))
                {
                    _downloadBlockDb3s.Post(slot.GridId);
                }

                _downloadBlockDb3s.Complete();
                await _downloadBlockDb3s.Completion;
                StatusMessage = _slots.Values.All(s => s.SlotStatus == SlotStatus.SUCCESS) ? "Downloaded" : "Failed: the map server did not give every tile store";
            }
            catch (OperationCanceledException)
            {
                StatusMessage = "Cancelled";
            }
            catch (Exception e)
            {
                StatusMessage = $"Failed: {e.Message}";
            }
            finally
            {
                MapDownloading = false;
            }

            await EndAsync(saveStatus);
            ActionUpdate?.Invoke();
        }

        /// <summary>
        /// Marks which tile stores of the map are on disk, without downloading.
        /// </summary>
        internal async Task OnVerifyAsync(bool saveStatus)
        {
            await CheckSlotsAsync();
            StatusMessage = "Verified";
            await EndAsync(saveStatus);
        }

        /// <summary>
        /// Deletes the tile stores within the map's coverage, but those another installed map of
        /// the map type covers.
        /// </summary>
        internal async Task OnRemoveAsync(bool saveStatus)
        {
            var gridIds = await TileIOService.FilesToRemove(Coverage, MapId, MapTypeId, CancellationToken.None);
            foreach (var coverage in await _mapIndex.InstalledCoverages(MapTypeId, MapId))
            {
                gridIds = gridIds.Except(await TileIOService.FilesToRemove(coverage, MapId, MapTypeId, CancellationToken.None)).ToList();
            }

            foreach (var gridId in gridIds)
            {
                TileIOService.RemoveAllFiles(MapTypeId, StorePath(gridId));
                SYS.File.Delete(StorePath(gridId));
            }

            OMN3.App.Resolve<ITileCacheService>().EmptyCache(MapTypeId);
            OMN3.Utils.StaticDataNew.Map?.SpeedRender();
            UpdateSizeOnDisk();
            StatusMessage = "Removed";
            DownloadStatus = DownloadStatus.NOT_DOWNLOAD;
            await EndAsync(saveStatus);
        }

        /// <summary>
        /// Takes the sizes of the map's tile stores from disk.
        /// </summary>
        internal void UpdateSizeOnDisk()
        {
            foreach (var slot in _slots.Values)
            {
                SetSlot(slot, SYS.File.Exists(StorePath(slot.GridId)));
            }
        }

        private async Task CheckSlotsAsync()
        {
            var onDisk = await OnDbAvailableOnlineCheckAsync();
            foreach (var slot in _slots.Values)
            {
                SetSlot(slot, onDisk.Contains(slot.GridId));
            }
        }

        private void SetSlot(Slot slot, bool onDisk)
        {
            slot.SlotStatus = onDisk ? SlotStatus.SUCCESS : SlotStatus.IN_PROGRESS;
            slot.Size = onDisk ? new SYS.FileInfo(StorePath(slot.GridId)).Length : 0;
        }

        private async Task EndAsync(bool saveStatus)
        {
            if (!_slots.Values.Any(s => s.SlotStatus == SlotStatus.SUCCESS))
            {
                DownloadStatus = DownloadStatus.NOT_DOWNLOAD;
            }

            if (saveStatus)
            {
                await _mapIndex.SetProductDownloadStatusAsync(this);
                await _mapIndex.SaveMapStatusesAsync();
            }
        }
    }
}
