using Microsoft.AppCenter.Analytics;
using OMN3.Commands;
using OMN2.Helpers;
using ALVATIA.Map;
using OMN2Core.GPX.GPX11;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using OMN2.Controls;
using ALVATIA.Models;
using TelreTra.Helpers;
using Shape = ALVATIA.Map.Shape;
using System.Collections.Specialized;

namespace OMN3.ViewModels
{
    public partial class DEViewModel : BaseViewModel
    {
        private readonly StatisticsViewModel _statisticsViewModel;

        #region constructor

        /// <summary>
        /// The handler unsubscribes while Update runs and subscribes again afterwards, so a
        /// selection event raised during Update does not call this handler again.
        /// </summary>
        private void GpxManagerOnGpxSelectionEventUpdate()
        {
            DataManager.GpxManager.GpxSelectionEvent -= GpxManagerOnGpxSelectionEventUpdate;
            Update();
            DataManager.GpxManager.GpxSelectionEvent += GpxManagerOnGpxSelectionEventUpdate;
        }

        /// <summary>
        /// Same unsubscribe-and-resubscribe guard as above, this time around the statistics reset.
        /// </summary>
        private void RoutePlottingUpdate()
        {
            DataManager.GpxManager.RoutePlottingEvent -= RoutePlottingUpdate;
            _statisticsViewModel.Reset();
            DataManager.GpxManager.RoutePlottingEvent += RoutePlottingUpdate;
        }

        private void GPXSchanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Update();
        }

        /// <summary>
        /// The dirty flags start false until the first Update reads the real state.
        /// </summary>
        public DEViewModel()
        {
            IsDirty = false;
            IsAnyDirty = false;

            DataManager.OnGPXLoadStartEvent += Update;
            DataManager.MapLoaded += UpdateColours;
            MapManager.MapLoaded += UpdateColours;
            DataManager.GpxManager.GpxSelectionEvent += GpxManagerOnGpxSelectionEventUpdate;
            DataManager.GpxManager.RoutePlottingEvent += RoutePlottingUpdate;
            PropertyChanged += IsDirty_PropertyChanged;
            DataManager.DetailedInfo.GPXs.CollectionChanged += GPXSchanged;
            _statisticsViewModel = new StatisticsViewModel();

            // Whenever the statistics change, the buttons that depend on them re-evaluate.
            _statisticsViewModel.PropertyChanged += (sender, args) =>
            {
                OnPropertyChanged(() => RenameEnabled);
                OnPropertyChanged(() => NewEnabled);
                OnPropertyChanged(() => OpenGMEnabled);
                OnPropertyChanged(() => ProfileEnabled);
                OnPropertyChanged(() => ProfileHeader);
            };
        }
        #endregion

        #region properties

        public bool IsDirty { get; private set; }

        public bool IsAnyDirty { get; private set; }

        public bool GpxFileOpen { get; private set; }

        public bool GPXSelected { get; }

        public bool RenameEnabled { get; }

        public bool NewEnabled { get; }

        public bool OpenGMEnabled { get; }

        public bool ProfileEnabled { get; }

        public string ProfileHeader { get; }

        public bool DeleteEnabled { get; }

        #endregion

        #region methods

        private void IsDirty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => NewEnabled);
        }

        /// <summary>
        /// The statistics are updated first, then the dirty flags and open-file state. The
        /// notifications are raised last, so the bindings read the finished values.
        /// </summary>
        public void Update()
        {
            _statisticsViewModel.Update();

            IsDirty = MapManager.IsDirty();
            IsAnyDirty = DataManager.IsDirty();
            GpxFileOpen = DataManager.DetailedInfo.OpenGPXList.Count > 0;
            UpdateGPXSelected();
            OnPropertyChanged(() => RenameEnabled);
            OnPropertyChanged(() => NewEnabled);
            OnPropertyChanged(() => OpenGMEnabled);
            OnPropertyChanged(() => ProfileEnabled);
            OnPropertyChanged(() => ProfileHeader);
            OnPropertyChanged(() => DeleteEnabled);
            OnPropertyChanged(() => IsDirty);
            OnPropertyChanged(() => IsAnyDirty);
            OnPropertyChanged(() => GpxFileOpen);
        }
        public void UpdateColours()
        {
            OnPropertyChanged(() => RenameEnabled);
        }
        /// <summary>
        /// Runs on a worker task so the folder picker and the file writes do not block the UI.
        /// </summary>
        public void FileSaveAs()
        {
            Task.Run(async () =>
            {
                // Saves the selected track. If nothing is selected, the first open track is saved.
                var gpx =
                    DataManager.DetailedInfo.OpenGPXList.FirstOrDefault(x =>
                        x == DataManager.DetailedInfo.SelectedGpx);
                if (gpx == null)
                    gpx = DataManager.DetailedInfo.OpenGPXList.FirstOrDefault();

                var oldFile = gpx?.FullName;
                var path = string.IsNullOrWhiteSpace(Settings.ValidateGpxFolder)
                    ? MapHelpers.GetDataOrExternalStoragePath() : Settings.ValidateGpxFolder;

                var folder =
                    await UserDialogs.Instance.FilePickerAsync(path, Settings.MapRoot);

                // The NoGpxFolderSet value means no folder was picked, so nothing is saved.
                if (folder.Equals(Settings.NoGpxFolderSet))
                    return;

                if (gpx?.Legs.Count == 2 && gpx.Legs[0].Markers.Count == 1)
                {
                    // When the track being saved is the selected one, the selection moves to the
                    // new file and the old file is deleted. The file is only removed after the new
                    // one has been opened.
                    var fix = (new FileInfo(oldFile).Name == DataManager.DetailedInfo.SelectedGpx.Name);

                    if (fix)
                        DataManager.DetailedInfo.SelectedGpx =
                            DataManager.DetailedInfo.OpenFileOMap(gpx.SaveAspFileName(gpx, folder));
                    else DataManager.DetailedInfo.OpenFileOMap(gpx.SaveAspFileName(gpx, folder));
                    if (fix)
                    {
                        if (File.Exists(oldFile))
                            File.Delete(oldFile);
                    }

                    return;
                }

                var list = DataManager.DetailedInfo.SelectedGpxPoints;

                // Saves every marker to a CSV file in the chosen folder.
                list = DataManager.DetailedInfo.AllMarkers;
                Thread.Sleep(500);
                list.CopyToCsv(folder, 0, "csv");
                Thread.Sleep(500);
            });
        }

        public void UnselectAll()
        {
            // The open list is copied first, so that changing the flags cannot break the loop if a
            // handler edits the list.
            var list = new List<GPX>(DataManager.DetailedInfo.OpenGPXList);
            list.ForEach(x =>
            {
                x.IsIndependent = false;
                x.IsSelected = false;
            });
        }
        #endregion

    }
}
