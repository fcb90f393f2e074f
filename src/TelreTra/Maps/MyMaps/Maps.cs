using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using OMN3.BBDD_.Helper;
using OMN3.Map.Pkg;
using OMN3Cross;
using TelreTra.Map;
using TelreTra.Map.Connectivity;
using OMN3Core.Managers;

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {

            // Setting this flag only changes the in-memory Properties dictionary.
            OMN3.Application.Current.Properties["IsFirst_use"] = false;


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
                .Where(m => !m.Deleted).Cast<Map>().ToList();

            LogHelper.SimpleTrace("ListMaps", "Loaded the list of maps!!!");

            OMN3.Views.MapListView.Current.Maps.Clear();
            foreach (Map m in maps)
            {
                // Maps of type 65 stay in the list but are kept out of the list view, export path
                // cleanup and size update.
                if (m.Holder.MapTypeID == 65) continue;
                OMN3.Application.mapExportsPath.Remove(OMN3.DataObject.ExportPath.GetPath(m.Id));
                OMN3.Maps.Maps.UpdateSizeOnDisk(m);
                OMN3.Views.MapListView.Current.Maps.Add(new OMN3.Views.MapType { Map = m });
            }
            // update the PkgManager list of Maps (Type and ID of map)
            PkgManager.GetInstance().Map = maps.Where(suba => suba.Holder.MapTypeID ==
                 OMN3.Maps_Types.MapTypes.MapTypeIDAnotaciones()).Cast<Map>().ToList();

            LogHelper.SimpleTrace("ListMaps", "Pkg Map list loaded!!!");
            // get tha available maps from the servers
            PkgManager.GetInstance().MakeAvailableMapList();

            LogHelper.SimpleTrace("List maps", "Available map list loaded");

            // Runs after the available-map list is built and before downloads start.
            OMN3.Maps.Maps.FillOMN3List(true);

            // start the download processes
            CoordinadorDescargas.Current.IniciarDescargas();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadMaps()
        {
            OMN3.Maps_Types.MapTypes.Load();
            LogHelper.SimpleTrace("mapas", "cargando ");
            App.Instance.MapDownloader = new MapDownloader();
            // LoadMaps reloads the types and replaces the downloader on every call, but loads the
            // maps only once.
            if (maps == null)
            {
                maps = new List<Map>();
                Load();
            }
        }
    }
}
