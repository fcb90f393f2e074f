/*
 * Copies map data from a source folder to a destination folder on a BackgroundWorker, with
 * progress, cancellation and a final status text for the view. Copy validates free space (UWP
 * only) and whether the destination can be written, then starts the worker; bw_DoWork copies
 * through FileCopier and sets a success flag; bw_RunWorkerCompleted reads that flag. When
 * Settings.MovingMapData is set and the copy succeeds, the destination becomes the stored tile
 * folder, and the flag is cleared afterwards. The directory fields are written through setter-only
 * properties and read by the worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using TelreTra.Interfaces;
using OMN3.Commands;
using ALVATIA.Map;
using Xamarin.Essentials;
using Xamarin.Forms;


using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public partial class CopyFilesViewModel : BaseViewModel
    {
        /// <summary>
        /// The only worker wired up in the constructor; Copy, cancel and the completion handler all
        /// go through it.
        /// </summary>
        private readonly BackgroundWorker tBackgroundWorker = new BackgroundWorker();
        private readonly BackgroundWorker tBackgroundWorker2 = new BackgroundWorker();

        #region Constructor

        public CopyFilesViewModel()
        {
            CopyCommand = new RelayCommand(Copy);
            CancelCopyCommand = new RelayCommand(ExecuteCancelCopyCommand) { IsEnabled = false };

            // ReportProgress needs progress reporting enabled, and CancelAsync throws
            // InvalidOperationException unless cancellation is supported.
            tBackgroundWorker.WorkerReportsProgress = true;
            tBackgroundWorker.WorkerSupportsCancellation = true;
            tBackgroundWorker.DoWork += bw_DoWork;
            tBackgroundWorker.ProgressChanged += bw_ProgressChanged;
            tBackgroundWorker.RunWorkerCompleted += bw_RunWorkerCompleted;
        }

        #endregion

        #region propeties

        public RelayCommand CopyCommand { get; internal set; }
        public RelayCommand CancelCopyCommand { get; internal set; }

        public bool MovingMapData => Settings.MovingMapData;

        private string _destinationDirectory;
        private int _progress;
        private string _progressString;
        private string _sourceDirectory;

        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public string SourceDirectory
        {
            set => SetProperty(ref _sourceDirectory, value);
        }

        public string DestinationDirectory
        {
            set => SetProperty(ref _destinationDirectory, value);
        }

        public string ProgressString
        {
            get => _progressString;
            set => SetProperty(ref _progressString, value);
        }


        #endregion

        #region Private methods

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
            // A UserState that is not a string leaves the status text null.
            ProgressString = e.UserState as string;
        }


        /// <summary>
        /// Runs when the copy ends, whether it finished or was cancelled, so the status text reads
        /// "Finished Copying" in both cases; a failed copy reads "Copying failed".
        /// </summary>
        private async void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Progress = 0;

            // A finished move makes the destination the folder the maps are kept in.
            if (e.Result is true && Settings.MovingMapData)
            {
                Preferences.Set(OMN3.Const.Settings.TileIODir, _destinationDirectory);
                (Startup.ServiceProvider?.GetService(typeof(ITileIOService)) as ITileIOService)?.SetDirectory(_destinationDirectory);
            }
            // Cleared whatever the outcome, so the next run starts as a plain copy unless the flag
            // is set again.
            Settings.MovingMapData = false;

            // CancelAsync only raises CancellationPending, so a run cancelled while it was copying
            // still reaches this handler.
            ProgressString = e.Result is true || tBackgroundWorker.CancellationPending ? "Finished Copying" : "Copying failed";

            // Free space is read again after the copy or move.
            await TelreTra.Helpers.MapHelpers.GetDriveFreeSpace();
        }

        #endregion

        #region Public Methods

        public async void Copy()
        {
            //check if space is needed
            var validationFailed = false;
            var infoStr = "";

            // The space check runs only on UWP; other platforms go straight to the write check.
            if (Device.RuntimePlatform == Device.UWP)
            {
                // Calculate free disk space
                var needSpaceList = await MapManager.CheckMapConfigForSpace("");

                if (needSpaceList.Count > 0)
                {
                    validationFailed = true;
                    infoStr = "Not enough space for following changes\n";
                    foreach (var spaceNeeded in needSpaceList)
                    {
                        // The drive is the first character of the key; the name shown drops the
                        // first character of the map root joined with the key.
                        var drive = spaceNeeded.Key.Substring(0, 1);
                        var oldName = (Settings.ValidateMapRoot + spaceNeeded.Key).Substring(1);
                        infoStr += "Drive: " + drive + oldName + " needed: "
                                   + spaceNeeded.Value + spaceNeeded.Value;
                    }
                }
            }

            // A destination that can't be written replaces any space message built above, so only
            // this reason is shown.
            if (!CanWrite(_destinationDirectory))
            {
                validationFailed = true;
                infoStr = $"The maps can't be moved to {_destinationDirectory}: that folder can't be written.";
            }

            if (validationFailed)
            {
                Settings.MovingMapData = false;
                await UserDialogs.Instance.AlertAsync("Failed Validation",
                    infoStr, "OK");
            }
            else
            {
                // Copy is disabled while the worker runs; RunWorkerAsync throws if the worker is
                // already busy.
                CopyCommand.IsEnabled = false;
                CancelCopyCommand.IsEnabled = true;
                tBackgroundWorker.RunWorkerAsync();
            }
        }

        private async void ExecuteCancelCopyCommand()
        {
            CopyCommand.IsEnabled = true;
            CancelCopyCommand.IsEnabled = false;
            Progress = 0;
            ProgressString = "Copying cancelled";
            var message = "Data Copying was Cancelled!";
            var title = "Maps";

            // The alert is not awaited, so the worker is asked to stop while the dialog is still
            // showing.
            _ = UserDialogs.Instance.AlertAsync(title, message, "OK");

            tBackgroundWorker.CancelAsync();
        }

        #endregion

        #region methods for TBackgroundWorker

        /// <summary>
        /// Copies every local map, with errors shown and logged; it sets no Result.
        /// </summary>
        private void bw_DoWorkRepair(object sender, DoWorkEventArgs e)
        {
            try
            {
                var fileCopier = new FileCopier(_sourceDirectory, _destinationDirectory);
                fileCopier.Callback = FileCopyCallback;
                fileCopier.Copy(MapManager.AllMapsLocalData());
            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(async () =>
                    await UserDialogs.Instance.AlertAsync("Error", ex.Message, "OK"));

                TelreTra.Log.Error(ex, "CopyFilesViewModel: bw_DoWorkRepair");
            }
        }

        /// <summary>
        /// Runs on a worker thread, so dialogs and the map update are sent to the main thread;
        /// e.Result carries the outcome to bw_RunWorkerCompleted.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            bool success;
            string error;
            try
            {
                var fileCopier = new FileCopier(_sourceDirectory, _destinationDirectory);
                fileCopier.Callback = FileCopyCallback;

                if (Settings.MovingMapData)
                {
                    foreach (var map in MapManager.AllMapsLocalData())
                    {
                        // Inside this block MovingMapData is already true, so any map with an Id,
                        // or one that has changed, has Dirty cleared before the move.
                        if ((!string.IsNullOrEmpty(map.Id) && Settings.MovingMapData) || map.HasChanged)
                            map.Dirty = false;
                    }
                }

                var dataList = DataManager.GetAllData();
                // Called only for its effect inside MapManager; the returned map is discarded.
                foreach (var id in dataList)
                    _ = MapManager.GetMapFromFileName(id);

                success = fileCopier.Copy(MapManager.AllMapsLocalData());

                if (success)
                {
                    foreach (var map in MapManager.AllMaps)
                    {
                        // Only maps whose file name contains "Group", with file data and at least
                        // one group member, are reloaded; every other map is skipped.
                        if ((string.IsNullOrEmpty(map.FileName) || !map.FileName.Contains("Group") ||
                             map.FileData == null) || map.OMap.Group.Count <= 0) continue;
                        map.TmpName = map.FileData.FullName;
                        foreach (var m in map.OMap.Group)
                        {
                            // Each member's file is loaded; the error text is not used, and a null
                            // map skips FirstLoad.
                            var oMap = m.FileName.LoadOMap(out error);
                            if (oMap != null)
                            {
                                oMap.FirstLoad(m.FileName);
                            }

                            MapManager.GetOMap(m.FileName, true);
                        }
                    }

                    // The map refresh is queued on the main thread and not awaited, so the worker
                    // finishes without waiting for it.
                    _ = MainThread.InvokeOnMainThreadAsync(() => MapManager.UpdateMap(null));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Device.BeginInvokeOnMainThread(async () =>
                    await UserDialogs.Instance.AlertAsync("Error", ex.Message, "OK"));
                success = false;
            }

            e.Result = success;
        }


        /// <summary>
        /// Removes empty folders below startLocation, depth first; startLocation itself is kept.
        /// </summary>
        private static void DeleteEmptyDirectories(string startLocation)
        {
            var directories = new List<string>(Directory.GetDirectories(startLocation));
            foreach (var directory in directories)
            {
                // Children are cleaned before the check, so a folder holding only empty folders is
                // empty by then; with a/b/c all empty, c goes first, then b, and a stays.
                DeleteEmptyDirectories(directory);
                if (Directory.GetFiles(directory).Length == 0 &&
                    Directory.GetDirectories(directory).Length == 0)
                    Directory.Delete(directory, false);
            }
        }
        #endregion
    }
}
