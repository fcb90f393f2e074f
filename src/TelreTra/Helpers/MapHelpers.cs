using System.IO;
using System.Threading.Tasks;

namespace TelreTra.Helpers
{
    /// <summary>
    /// Facts about where the map data is kept.
    /// </summary>
    public static partial class MapHelpers
    {
        /// <summary>
        /// The free bytes of the drive that holds the map root, as last read.
        /// </summary>
        public static long DriveFreeSpace { get; private set; }

        /// <summary>
        /// Reads the free space of the drive that holds the map root into DriveFreeSpace.
        /// </summary>
        public static Task GetDriveFreeSpace()
        {
            return Task.Run(() =>
            {
                var root = Path.GetPathRoot(Path.GetFullPath(OMN3.ViewModels.Settings.ValidateMapRoot));
                DriveFreeSpace = new DriveInfo(root).AvailableFreeSpace;
            });
        }
    }
}
