using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The maps whose data is kept under the map root, one per folder there.
    /// </summary>
    public static partial class MapManager
    {
        private static readonly Dictionary<string, LocalMap> _maps = new Dictionary<string, LocalMap>();
        private static readonly Dictionary<string, OMap> _oMaps = new Dictionary<string, OMap>();

        /// <summary>
        /// Raised when a map's data changed and the map should be drawn again; null for all maps.
        /// </summary>
        public static event Action<LocalMap> MapUpdated;

        public static IEnumerable<LocalMap> AllMaps => _maps.Values.ToList();

        /// <summary>
        /// The maps with a folder under the map root, found there anew.
        /// </summary>
        public static List<LocalMap> AllMapsLocalData()
        {
            foreach (var fileName in DataManager.GetAllData())
                GetMapFromFileName(fileName);

            return _maps.Values.Where(m => m.FileData.Exists).ToList();
        }

        public static LocalMap GetMapFromFileName(string aFileName)
        {
            if (!_maps.TryGetValue(aFileName, out var map))
                _maps[aFileName] = map = new LocalMap(aFileName);

            return map;
        }

        /// <summary>
        /// The read map of the folder; with aReload it is read again.
        /// </summary>
        public static OMap GetOMap(string aFileName, bool aReload)
        {
            if (!aReload && _oMaps.TryGetValue(aFileName, out var oMap))
                return oMap;

            oMap = aFileName.LoadOMap(out _);
            oMap?.FirstLoad(aFileName);
            _oMaps[aFileName] = oMap;
            return oMap;
        }

        public static void UpdateMap(LocalMap aMap)
        {
            MapUpdated?.Invoke(aMap);
        }

        /// <summary>
        /// The drives that lack room for the map data, each with the bytes missing there.
        /// </summary>
        public static Task<List<KeyValuePair<string, long>>> CheckMapConfigForSpace(string aDestination)
        {
            return Task.Run(() =>
            {
                var destination = string.IsNullOrEmpty(aDestination) ? Settings.ValidateMapRoot : aDestination;
                var needed = AllMapsLocalData().Sum(m => m.FileData.EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length));
                var free = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(destination))).AvailableFreeSpace;
                var lacking = new List<KeyValuePair<string, long>>();
                if (needed > free)
                    lacking.Add(new KeyValuePair<string, long>(destination, needed - free));

                return lacking;
            });
        }
    }
}
