using System.IO;

namespace OMN3.ViewModels
{
    /// <summary>
    /// A map whose data is kept under the map root: its folder, named by FileName relative to the
    /// root (a map type's tile stores, or a group of such folders).
    /// </summary>
    public class LocalMap
    {
        private OMap _oMap;

        public LocalMap(string aFileName)
        {
            Id = aFileName;
            FileName = aFileName;
        }

        public string Id { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// The map's folder under the current map root.
        /// </summary>
        public DirectoryInfo FileData => new DirectoryInfo(Path.Combine(Settings.ValidateMapRoot, FileName));

        /// <summary>
        /// Set when the map's data changed since it was last copied.
        /// </summary>
        public bool HasChanged { get; set; }

        /// <summary>
        /// Set when the map's data still has to be copied.
        /// </summary>
        public bool Dirty { get; set; }

        /// <summary>
        /// Where the map's folder was before its members were reloaded.
        /// </summary>
        public string TmpName { get; set; }

        public OMap OMap
        {
            get => _oMap ??= MapManager.GetOMap(FileName, false);
            set => _oMap = value;
        }
    }
}
