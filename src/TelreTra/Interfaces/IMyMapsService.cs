using TelreTra.Map;
using TelreTra.Maps.MyMaps;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using OMN3.macOS.Map;

namespace TelreTra.Interfaces
{
    public interface IMyMapsService
    {
        /// <summary>
        /// A null map is the default, so a call with no argument passes null.
        /// </summary>
        Task CancelAllDownloadsAsync(Map.Map map = null);
        Task<Map.Map> GetMapForDownloadAsync();
        /// <summary>
        /// The mapServiceLocked flag is passed by a caller that already holds the map service lock.
        /// </summary>
        Task<MapStatus> ProductStatusAsync(Map.Map map, bool mapServiceLocked = false);


        Task SetProductDownloadStatusAsync(Map.Map map, bool mapServiceLocked = false);

        Task<Map.Map> GetProductMapAsync(Map.Map map);


        Task<bool> IsDownloadingAsync();

        Map.Map GetMapToProcess();



        bool IsProcessing();

        bool HasProcessingToDo();


        Task<Map.Map> GetMapBeingDownloadedAsync();

        Task DownloadAsync(Map.Map map);



        Task VerifyAsync(Map.Map map);


        Task RemoveAsync(Map.Map map);

        Task UpdateAsync(Map.Map map);

        Task<bool> CanDownloadAsync(Map.Map map);

        Task<bool> CanRemoveAsync(Map.Map map);

        Task<bool> CanCancelAsync(Map.Map map);

        Task<bool> CanUpdateAsync(Map.Map map);

        Coverage SelectedMapCoverage { get; set; }

        Task ExpandCollapseItemAsync(Map.Map product);

        Task<ObservableCollection<Map.Map>> VisibleMaps();

        /// <summary>
        /// The map whose id is excludeMapId is left out of the result. It is a string, unlike the
        /// int mapTypeId.
        /// </summary>
        Task<List<Coverage>> InstalledCoverages(int mapTypeId, string excludeMapId = "");

        /// <summary>
        /// Persists statuses. RemoveStatuses clears them.
        /// </summary>
        Task SaveMapStatusesAsync();
        void RemoveStatuses();

        bool IsServiceLoaded();

        /// <summary>
        /// The coverage of a map, or of all the maps of a product.
        /// </summary>
        Task<Coverage> GetMyMapCoverage(Map.Map map);

        /// <summary>
        /// The coverage of the downloaded maps among the maps given.
        /// </summary>
        Task<Coverage> GetMyMapCompletedLayer(string layerName, IEnumerable<Map.Map> maps);

        void Reset();
    }
}
