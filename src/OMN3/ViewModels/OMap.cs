using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OMN3.ViewModels
{
    /// <summary>
    /// What a map's folder holds: for a group map, the maps in its sub-folders.
    /// </summary>
    public class OMap
    {
        public string FileName { get; private set; }

        public List<LocalMap> Group { get; } = new List<LocalMap>();

        /// <summary>
        /// Reads the map's folder: each sub-folder is a map of the group.
        /// </summary>
        public void FirstLoad(string aFileName)
        {
            FileName = aFileName;
            Group.Clear();
            var folder = new DirectoryInfo(Path.Combine(Settings.ValidateMapRoot, aFileName));
            if (!folder.Exists)
                return;

            Group.AddRange(folder.GetDirectories()
                .OrderBy(d => d.Name)
                .Select(d => new LocalMap(Path.Combine(aFileName, d.Name))));
        }
    }
}
