using System.IO;
using System.Threading.Tasks;
using TelreTra.DataObject;

namespace TelreTra.Services.Utils
{
    public static class GpxDbExtensions
    {
        /// <summary>
        /// Keeps the cloud's copy of a GPX record whose deletion the cloud refused: its file goes
        /// into the Archive folder of the app's data folder, under the record's folder and name,
        /// and the record is handed back.
        /// </summary>
        public static async Task<GpxDb> ArchiveAsync(this GpxDb aGpx)
        {
            var folder = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Archive", aGpx.Folder ?? "");
            Directory.CreateDirectory(folder);
            await File.WriteAllBytesAsync(Path.Combine(folder, aGpx.FileName), aGpx.GpxBytes ?? new byte[0]);
            return aGpx;
        }
    }
}
