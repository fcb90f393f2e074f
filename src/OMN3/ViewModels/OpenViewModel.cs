using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN2Core.GPX.GPX11;
using OMN3.CoreWindows;
using OMN3.Resources;
using RENVAVAN.ViewModels;
using GpxFile = RENVAVAN.ViewModels.GpxFile;
using TelreTra.Interfaces;
using TelreTra.Utils;

using Xamarin.Forms;

#if __MAC__
using AppKit;
using Xamarin.Forms.Platform.MacOS;
#endif

namespace OMN3.ViewModels
{
    public partial class OpenViewModel : BaseViewModel
    {
        private bool _folderSelected;
        private bool _fileSelected;
        private int _selectedFolderIndexValue;
        private int _selectedFileIndexValue;
        private bool _openFileEnabled;
        private bool _deleteEnabled;
        private DirtyCollection<GpxFile> _gpxFiles;
        private ObservableCollection<GpxFolder> _folders;
        private bool _singleFileSelected;
        private bool _somethingSelected;

        private StatisticsViewModel _statisticsViewModel;

        private bool forceReload;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OpenViewModel()
        {
            _gpxFiles = new DirtyCollection<GpxFile>();
            _folders = new ObservableCollection<GpxFolder>();

            MessagingCenter.Subscribe<OpenWindow, string>(this, OpenWindow.MESSAGE_SELECTED_CHANGED, (sender, arg) => { SetSelections(); });
            MessagingCenter.Subscribe<OpenWindow, string>(this, "Import", (sender, arg) => { Import(); });
            MessagingCenter.Subscribe<OpenWindow, string>(this, "ImportFile", (sender, arg) => { Import(); });
            MessagingCenter.Subscribe<OpenWindow, string>(this, "SaveFile", (sender, arg) => { SaveFileToLocalFolder(); });

        }
        #region bindings

        
        public bool ForceReload { get => forceReload; set => forceReload = value; }
        public ObservableCollection<GpxFolder> Folders
        {
            get => _folders;
            set
            {
                _folders = value;
                OnPropertyChanged();
            }
        }

        

        /// <summary>
        /// One file at a time can be renamed.
        /// </summary>
        public bool RenameEnabled => _singleFileSelected;

        public DirtyCollection<GpxFile> GpxFiles
        {
            get => _gpxFiles;
            set
            {
                _gpxFiles = value;
                OnPropertyChanged();
            }
        }

        public int SelectedFolderIndexValue
        {
            get => _selectedFolderIndexValue;
        }

        public int SelectedFileIndexValue
        {
            get => _selectedFileIndexValue;
            set
            {
                _selectedFileIndexValue = value;
                OnSelectFileIndexChange();
            }
        }

        public bool OpenFileEnabled { get => _openFileEnabled; set { _openFileEnabled = value; _folderSelected = value; } }
        public bool DeleteEnabled
        {
            get => _deleteEnabled;
            set
            {
                _deleteEnabled = value;
                _fileSelected = value;
                OnPropertyChanged();
            }
        }
        public bool SingleFileSelected
        {
            get => _singleFileSelected;
            set
            {
                _singleFileSelected = value;
                OnPropertyChanged();
            }
        }
        public bool SomethingSelected
        {
            get => _somethingSelected;
            set
            {
                _somethingSelected = value;
                OnPropertyChanged();
            }
        }



        #endregion

        #region Buttons Events



        /// <summary>
        /// A listed file is selected, or none when the index is outside the list.
        /// </summary>
        void OnSelectFileIndexChange()
        {
            var selected = _selectedFileIndexValue >= 0 && _selectedFileIndexValue < _gpxFiles.Count;
            SingleFileSelected = selected;
            SomethingSelected = selected;
            DeleteEnabled = selected;
        }

        /// <summary>
        /// Opens the GPX file the person names and lists it.
        /// </summary>
        async void Import()
        {
            var path = await App.RequestFilePath();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            _gpxFiles.Add(new GpxFile(GPXManager.OpenFile(path)));
        }

        /// <summary>
        /// Loads the file into the GPX documents, selects it and lists it as open.
        /// </summary>
        public void Open(GpxFile aFile)
        {
            if (!GPXManager.GPXS.Any(x => x.FileName == aFile.FileName))
                GPXManager.GPXS.Add(aFile.Gpx);
            aFile.Gpx = GPXManager.OpenFile(aFile.FileName);
            GPXManager.SelectedGpx = aFile.Gpx;
            if (!_gpxFiles.Contains(aFile))
                _gpxFiles.Add(aFile);
        }

        /// <summary>
        /// Renames the file or folder, on disk too, to the name the person enters.
        /// </summary>
        public async Task Rename(GMItem aItem)
        {
            var name = await App.RequestInputAsync(AppResources.InputName, AppResources.RenameTitle, AppResources.OK, aItem.Name);
            if (string.IsNullOrEmpty(name) || name == aItem.Name)
                return;
            var newPath = Path.Combine(Path.GetDirectoryName(GalleryContext.PathOf(aItem)), aItem is GpxFile ? name + ".gpx" : name);
            if (File.Exists(newPath) || Directory.Exists(newPath))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return;
            }
            await GalleryContext.ForgetRecordsAsync(aItem);
            GalleryContext.Move(aItem, newPath);
            aItem.Name = name;
            if (aItem is GpxFile file)
                file.Gpx.name = name;
        }

        /// <summary>
        /// Once the person confirms, takes the file or folder off the map and out of the lists, and
        /// deletes it from disk.
        /// </summary>
        public async Task Delete(GMItem aItem)
        {
            if (!await App.Resolve<IMessageBoxService>().ShowQuestion(string.Format(AppResources.DeleteQuestion, aItem.Name), AppResources.CommonWarning))
                return;
            await GalleryContext.ForgetRecordsAsync(aItem);
            foreach (var file in SatPlanSupport.GetAllGpxFile(new[] { aItem }).ToList())
            {
                file.ShowOnMap = false;
                Controller.CurrentMapView.AddOrRemoveGpx(file);
                GPXManager.GPXS.Remove(file.Gpx);
                _gpxFiles.Remove(file);
            }
            if (aItem is GpxFile gpxFile)
                File.Delete(gpxFile.FileName);
            else
                Directory.Delete(GalleryContext.PathOf(aItem), true);
            Globals.Remove(aItem);
        }

        /// <summary>
        /// Keeps the listed files in the GPX manager's own folder.
        /// </summary>
        void SaveFileToLocalFolder()
        {
            using (var context = new GalleryContext())
            {
                context.SaveOrUpdateItems(_gpxFiles.ToList());
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetSelections()
        {
            OpenFileEnabled = false;
            DeleteEnabled = false;
            _folderSelected = false;
            _fileSelected = false;
            SingleFileSelected = false;
            SomethingSelected = false;

#if __MAC__
            var tab = Divisions.SelectedTabItem;
            if (tab != null)
            {
                if (tab.Tag == 1)
                {
                    switch (OMNSelectedListTab)
                    {
                        case 1:
                        {
                            var i = ElementsTableList.SelectedRowCount;
                            if (i == 1)
                            {
                                SingleFileSelected = true;
                                _fileSelected = true;
                                SomethingSelected = true;
                            }
                            else
                            {
                                if (i > 1)
                                {
                                    SomethingSelected = true;
                                    SingleFileSelected = false;
                                    _fileSelected = true;
                                }
                            }
                            break;
                        }
                        case 2:
                        {
                            var i = FolderTable.SelectedRowCount;
                            if (i > 0)
                            {
                                _folderSelected = true;
                                _fileSelected = true;
                                SomethingSelected = true;
                                SingleFileSelected = false;
                            }
                            break;
                        }
                    }

                    if (_folderSelected)
                    {
                        OpenFileEnabled = true;
                        DeleteEnabled = true;
                    }
                }
            }
#endif
        }

        private void GpxFilesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            
        }
    }

    public class GpxFolder : GMItem
    {
        ObservableCollection<GpxFile> _gpxs;

        public override OMN2Core.GPX.TreeNodeType NodeType => OMN2Core.GPX.TreeNodeType.Folder;

        /// <summary>
        /// The folder's files and sub-folders.
        /// </summary>
        public ObservableCollection<GMItem> Elements { get; } = new ObservableCollection<GMItem>();

        /// <summary>
        /// The folder it is in; null at the top level.
        /// </summary>
        public new GpxFolder Parent { get => base.Parent as GpxFolder; set => base.Parent = value; }

        /// <summary>
        /// The span of every point of the folder's files, however deep.
        /// </summary>
        public GpxBounds fullBounds => new GpxBounds(SatPlanSupport.GetAllGpxFile(Elements).Select(x => x.Gpx)
            .SelectMany(x => x.Waypoints.Concat(x.RoutePoints).Concat(x.TrackPoints)));


        #region setters
        public ObservableCollection<GpxFile> Gpxs
        {
            get => _gpxs;
            set
            {
                _gpxs = value;
                OnPropertyChanged();
            }
        }
        string _name;

        #endregion

        public GpxFolder()
        {

        }
        public override string Name
        {
            get => _name;
            set
            {
                _name = value;
            }
        }
    }


}
