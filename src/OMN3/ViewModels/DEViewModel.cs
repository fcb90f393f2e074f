/*
 * Keeps the GPX editor's toolbar state in step with the GPX manager: which actions are enabled,
 * whether files have unsaved changes, and the profile header. The constructor subscribes to the
 * manager's static events; each of them leads to Update, which recomputes the flags and raises
 * their change notifications. Save, save-as and statistics also run through the manager and then
 * refresh state. Save-as runs on a background task: it either saves a GPX under a chosen folder
 * and reopens it, or exports all markers to CSV.
 */
using ALVATIA.Map;
using GPX = ALVATIA.Map.GPX;
using OMN2Core.GPX.GPX11;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Specialized;
using OMN3.Resources;
using Xamarin.Essentials;

namespace OMN3.ViewModels
{
    public partial class DEViewModel : BaseViewModel
    {
        private readonly StatisticsViewModel _statisticsViewModel;

        #region constructor

        private void GpxManagerOnGpxSelectionEventUpdate()
        {
            // Detached while Update runs, so a selection event raised from inside Update does not
            // re-enter this handler; it is attached again afterwards.
            GPXManager.GPXSelectionEventUpdate -= GpxManagerOnGpxSelectionEventUpdate;
            Update();
            GPXManager.GPXSelectionEventUpdate += GpxManagerOnGpxSelectionEventUpdate;
        }

        private void RoutePlottingUpdate()
        {
            // Same detach-and-reattach pattern as above, around the statistics reset.
            GPXManager.RoutePlottingEvent -= RoutePlottingUpdate;
            _statisticsViewModel.Reset();
            GPXManager.RoutePlottingEvent += RoutePlottingUpdate;
        }

        private void GPXSchanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Update();
        }

        public DEViewModel()
        {
            IsDirty = false;
            IsAnyDirty = false;

            GPXManager.GPXLoadStartEvent += Update;
            GPXManager.GPXLoadedEvent += UpdateColours;
            GPXManager.GPXSelectionEventUpdate += GpxManagerOnGpxSelectionEventUpdate;
            GPXManager.RoutePlottingEvent += RoutePlottingUpdate;
            PropertyChanged += IsDirty_PropertyChanged;
            GPXManager.GPXS.CollectionChanged += GPXSchanged;
            // Assigned rather than added, so this replaces any earlier map-move handler.
            GPXManager.MaptzEvent = MoveMap;
            _statisticsViewModel = new StatisticsViewModel();

            // Only re-raises notifications; the values themselves stay as the last Update set
            // them.
            _statisticsViewModel.PropertyChanged += (sender, args) =>
            {
                RaisePropertyChanged(() => RenameEnabled);
                RaisePropertyChanged(() => NewEnabled);
                RaisePropertyChanged(() => OpenGMEnabled);
                RaisePropertyChanged(() => ProfileEnabled);
                RaisePropertyChanged(() => ProfileHeader);
            };
        }
        #endregion

        #region properties

        public bool IsDirty { get; private set; }

        public bool IsAnyDirty { get; private set; }

        public bool GpxFileOpen { get; private set; }

        public bool GPXSelected { get; private set; }

        public bool RenameEnabled { get; private set; }

        public bool NewEnabled { get; private set; }

        public bool OpenGMEnabled { get; private set; }

        public bool ProfileEnabled { get; private set; }

        public string ProfileHeader { get; private set; }

        public bool DeleteEnabled { get; private set; }

        /// <summary>
        /// The view model of the GPX manager's window, once it is open.
        /// </summary>
        public OpenViewModel OpenView { get; private set; }

        #endregion

        #region methods

        private void IsDirty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Gives NewEnabled a second notification whenever IsDirty is raised.
            if (e.PropertyName == nameof(IsDirty))
                RaisePropertyChanged(() => NewEnabled);
        }

        public void Update()
        {
            _statisticsViewModel.Update();

            // IsDirty must be set before UpdateGPXSelected, because NewEnabled and OpenGMEnabled
            // are derived from it.
            IsDirty = GPXManager.SelectedGpx?.IsDirty == true;
            IsAnyDirty = GPXManager.IsDirty();
            GpxFileOpen = GPXManager.GPXS.Count > 0;
            UpdateGPXSelected();
            RaisePropertyChanged(() => RenameEnabled);
            RaisePropertyChanged(() => NewEnabled);
            RaisePropertyChanged(() => OpenGMEnabled);
            RaisePropertyChanged(() => ProfileEnabled);
            RaisePropertyChanged(() => ProfileHeader);
            RaisePropertyChanged(() => DeleteEnabled);
            RaisePropertyChanged(() => IsDirty);
            RaisePropertyChanged(() => IsAnyDirty);
            RaisePropertyChanged(() => GpxFileOpen);
        }

        /// <summary>
        /// What can be done depends on the selected GPX: rename, delete and the profile need one,
        /// a new file and the manager wait for the selected one's changes to be saved.
        /// </summary>
        private void UpdateGPXSelected()
        {
            var gpx = GPXManager.SelectedGpx;
            GPXSelected = gpx != null;
            RenameEnabled = GPXSelected;
            DeleteEnabled = GPXSelected;
            NewEnabled = !IsDirty;
            OpenGMEnabled = !IsDirty;
            // Lifted comparisons are false on null, so no GPX gives false; a GPX with no tracks
            // and one route gives true.
            ProfileEnabled = gpx?.Tracks?.Count > 0 || gpx?.Routes?.Count > 0;
            ProfileHeader = gpx?.name;
        }

        /// <summary>
        /// The map moves to the point selected in the editor's grid.
        /// </summary>
        private static void MoveMap(MaptzEventType aType)
        {
            // Nothing happens for other event types, when no breadcrumb is selected, or when no
            // map exists.
            if (aType == MaptzEventType.MoveToPosRequired && GPXManager.SelectedBreadCrumb != null)
                OMN3.UI.Statics.Map?.SetCentreWP(GPXManager.SelectedBreadCrumb);
        }

        public void UpdateColours()
        {
            RaisePropertyChanged(() => RenameEnabled);
        }

        /// <summary>
        /// Writes every changed GPX to its file.
        /// </summary>
        public void Save()
        {
            // The dirty files are copied to a list first, so GPXS is not enumerated while files
            // are saved; Update then refreshes the flags.
            foreach (var gpx in GPXManager.GPXS.Where(x => x.IsDirty).ToList())
                gpx.FileSave();
            Update();
        }

        /// <summary>
        /// Works out the statistics of the loaded GPX files, then refreshes the state when asked.
        /// </summary>
        public async Task GetFlightAsync(bool aUpdate)
        {
            // All statistics are computed concurrently over a snapshot of the loaded files.
            await Task.WhenAll(GPXManager.GPXS.ToList().Select(x => x.CalculateStats()));
            if (aUpdate)
                Update();
        }

        /// <summary>
        /// Opens the GPX manager's window over the open view model.
        /// </summary>
        public async Task OpenNewFullScreenPageXFAsync()
        {
            OpenView = App.SharedApp.OpenVM;
            await App.ShowGpxManagerAsync();
        }
        public void FileSaveAs()
        {
            // Runs on a thread-pool thread; the folder prompt is awaited from there.
            Task.Run(async () =>
            {
                var gpx =
                    GPXManager.GPXS.FirstOrDefault(x =>
                        x == GPXManager.SelectedGpx);
                // With nothing selected, the first loaded GPX is used.
                if (gpx == null)
                    gpx = GPXManager.GPXS.FirstOrDefault();

                var oldFile = gpx?.FileName;
                var gpxFolder = Preferences.Get(OMN3.Const.Settings.GpxFolder, "");
                // Falls back to the app folder when the stored folder is blank or no longer
                // exists.
                var path = string.IsNullOrWhiteSpace(gpxFolder) || !Directory.Exists(gpxFolder)
                    ? App.appDir : gpxFolder;

                var folder =
                    await App.RequestInputAsync(AppResources.SaveAs, AppResources.SaveAsFolder, AppResources.OK, path);

                // An empty answer means no folder was picked, so nothing is saved.
                if (string.IsNullOrEmpty(folder))
                    return;

                // A null GPX makes this test false, so the CSV export runs instead. The branch is
                // taken only for exactly two routes whose first route has a single point.
                if (gpx?.Routes.Count == 2 && gpx.Routes[0].RoutePoints.Count == 1)
                {
                    // Only file names are compared, so "/a/x.gpx" and "/b/x.gpx" count as the same
                    // file.
                    var savingSelected = GPXManager.SelectedGpx != null &&
                        (new FileInfo(oldFile).Name == new FileInfo(GPXManager.SelectedGpx.FileName).Name);

                    if (savingSelected)
                        GPXManager.SelectedGpx =
                            GPXManager.OpenFile(GPXManager.SaveAsFile(gpx, folder));
                    else GPXManager.OpenFile(GPXManager.SaveAsFile(gpx, folder));
                    // The old file is deleted only when the selected GPX was saved and reopened
                    // under the new folder.
                    if (savingSelected)
                    {
                        if (File.Exists(oldFile))
                            File.Delete(oldFile);
                    }

                    return;
                }

                var list = GPXManager.SelectedWaypoints;

                list = GPXManager.AllMarkers;
                Thread.Sleep(500);
                // All markers are exported to a CSV file in the chosen folder.
                list.CopyToCsv(folder, 0, "csv");
                Thread.Sleep(500);
            });
        }

        public void UnselectAll()
        {
            // Works on a copy, so GPXS changing while the flags are cleared does not break the
            // loop.
            var list = new List<GPX>(GPXManager.GPXS);
            list.ForEach(x =>
            {
                x.IsIndependent = false;
                x.IsSelected = false;
            });
        }
        #endregion

    }
}
