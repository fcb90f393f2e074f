using System;
using System.IO;

namespace OMN3.ViewModels
{
    public partial class CopyFilesViewModel
    {
        /// <summary>
        /// The map data is moved from the current map root to the chosen path: copied there, and
        /// once all is copied the path is the map root.
        /// </summary>
        public void IsImportPathSelected(string aPath)
        {
            Settings.MovingMapData = true;
            SourceDirectory = Settings.ValidateMapRoot;
            DestinationDirectory = aPath;
            Copy();
        }

        /// <summary>
        /// Whether files can be made in the folder, made first when there is none.
        /// </summary>
        private static bool CanWrite(string aFolder)
        {
            try
            {
                Directory.CreateDirectory(aFolder);
                var probe = Path.Combine(aFolder, Guid.NewGuid().ToString("N"));
                File.WriteAllText(probe, "");
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reports the copy's progress through the worker; false once the copy is cancelled.
        /// </summary>
        private bool FileCopyCallback(int aPercent, string aFileName)
        {
            tBackgroundWorker.ReportProgress(aPercent, aFileName);
            return !tBackgroundWorker.CancellationPending;
        }
    }
}
