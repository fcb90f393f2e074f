/*
 * Finds the installed offline map types by scanning the tiles folder. Each subfolder that is named
 * by a positive number and holds at least one .db3 file anywhere below it counts as one map type.
 * SearchForOMapsAsync scans off the UI thread and then redraws the map on the main thread.
 * InstalledMapTypes scans at once and pairs each id with its map type's full name, or with the id
 * itself when no name is known.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMN3.Utils;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace OMN3.Services.HostedServices.Mapping
{
    /// <summary>
    /// The offline maps on this machine: the map types that have tile stores in the tiles folder.
    /// </summary>
    public static class MapPlugin
    {
        public static List<int> InstalledMapTypeIds { get; private set; } = new List<int>();

        public static async Task SearchForOMapsAsync()
        {
            InstalledMapTypeIds = await Task.Run(FindInstalled);
            Device.BeginInvokeOnMainThread(() => StaticDataNew.Map?.SpeedRender());
        }

        /// <summary>
        /// The installed map types, searched afresh, with their names.
        /// </summary>
        public static List<(int Id, string Name)> InstalledMapTypes()
        {
            InstalledMapTypeIds = FindInstalled();
            var mapTypes = App.Resolve<IMapTypeService>();
            return InstalledMapTypeIds.Select(id => (id, mapTypes.GetMapType(id)?.FullName ?? id.ToString())).ToList();
        }

        private static List<int> FindInstalled()
        {
            var tilesPath = App.Resolve<IFilePathService>().TilesPath;
            // Names that do not parse, or that parse to zero or less, are dropped. For example,
            // tile folders "12", "abc" and "3" give [3, 12].
            return !Directory.Exists(tilesPath)
                ? new List<int>()
                : Directory.GetDirectories(tilesPath)
                    .Where(folder => Directory.EnumerateFiles(folder, "*.db3", SearchOption.AllDirectories).Any())
                    .Select(folder => int.TryParse(Path.GetFileName(folder), out var id) ? id : 0)
                    .Where(id => id > 0)
                    .OrderBy(id => id)
                    .ToList();
        }
    }
}
