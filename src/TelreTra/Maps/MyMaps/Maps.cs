using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using OMN3.Map.Pkg;
using TelreTra.Map.Connectivity;
using TelreTra.Managers;
using TelreTra.Maps.Pkgs;
using TelreTra.Services;

namespace TelreTra.Maps.MyMaps
{
    using Map = TelreTra.Map.Map;

    /// <summary>
    /// Class to manage the loading of OMN3 Map objects.
    /// </summary>
    public static class Maps
    {
        /// <summary>
        /// Null means not loaded yet; LoadMaps checks for null before calling Load.
        /// </summary>
        public static List<Map> maps = null;

        /// <summary>
        /// The maps the list of maps shows.
        /// </summary>
        public static ObservableCollection<Map> ListedMaps { get; } = new ObservableCollection<Map>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {

            // Setting this flag only changes the in-memory Properties dictionary.
            Xamarin.Forms.Application.Current.Properties["IsFirst_use"] = false;


        }
        /// <summary>
        /// Loads the maps from the DataManager and constructs Map objects
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Load()
        {
            // All groups of "Map" objects are flattened, and soft-deleted maps are dropped.
            maps = DataManager.GetInstance().SelectAll("Map")
                .SelectMany(pair => pair.Value.Cast<TelreTra.DataObject.OMN3Map>())
                .Where(m => !m.Deleted).Select(MyMapsService.ToMap).ToList();

            Trace.WriteLine("Loaded the list of maps!!!", "ListMaps");

            ListedMaps.Clear();
            foreach (Map m in maps)
            {
                // Maps of type 65 stay in the list but are kept out of the list view, export path
                // cleanup and size update.
                if (m.MapTypeId == 65) continue;
                Xamarin.Forms.Application.Current.Properties.Remove(PkgHelper.ExportPath(m.MapId));
                UpdateSizeOnDisk(m);
                ListedMaps.Add(m);
            }
            // update the PkgManager list of Maps (Type and ID of map)
            PkgManager.GetInstance().Map = maps.Where(map => map.MapTypeId ==
                 PkgManager.MapTypeIDAnotaciones).ToList();

            Trace.WriteLine("Pkg Map list loaded!!!", "ListMaps");
            // get tha available maps from the servers
            PkgManager.GetInstance().MakeAvailableMapList();

            Trace.WriteLine("Available map list loaded", "List maps");

            // Runs after the available-map list is built and before downloads start.
            FillOMN3List(true);

            // start the download processes
            CoordinadorDescargas.Current.IniciarDescargas();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadMaps()
        {
            CoordinadorDescargas.Current.MapTypes.Init();
            Trace.WriteLine("cargando ", "mapas");
            CoordinadorDescargas.Current.MapDownloader = new DownloadServiceNew(CoordinadorDescargas.Current.MapTypes);
            // LoadMaps reloads the types and replaces the downloader on every call, but loads the
            // maps only once.
            if (maps == null)
            {
                maps = new List<Map>();
                Load();
            }
        }

        /// <summary>
        /// Takes the sizes of the map's tile stores from disk.
        /// </summary>
        public static void UpdateSizeOnDisk(Map map) => map.UpdateSizeOnDisk();

        /// <summary>
        /// Lists the available maps that are not listed yet, after emptying the list first when asked.
        /// </summary>
        public static void FillOMN3List(bool clear)
        {
            if (clear)
            {
                ListedMaps.Clear();
            }

            foreach (var map in PkgManager.GetInstance().AvailableMaps.Where(m => !ListedMaps.Contains(m)))
            {
                ListedMaps.Add(map);
            }
        }
    }
}
