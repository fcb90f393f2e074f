namespace OMN3.ViewModels
{
    public partial class CopyFilesViewModel
    {
        /// <summary>
        /// The map data is copied from the current map root to the chosen path.
        /// </summary>
        public void IsImportPathSelected(string aPath)
        {
            SourceDirectory = Settings.ValidateMapRoot;
            DestinationDirectory = aPath;
            Copy();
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
