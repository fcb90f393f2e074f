using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The map data kept under the map root.
    /// </summary>
    public static partial class DataManager
    {
        /// <summary>
        /// The names of the map folders under the map root.
        /// </summary>
        public static List<string> GetAllData()
        {
            var root = new DirectoryInfo(Settings.ValidateMapRoot);
            return root.Exists ? root.GetDirectories().Select(d => d.Name).OrderBy(n => n).ToList() : new List<string>();
        }
    }
}
