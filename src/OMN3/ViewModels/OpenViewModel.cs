using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using OMN2.I18N;
using ALVATIA.Map;
using OMN2Core.GPX.GPX11;
using OMN3.Models;
using OMN3.Utils.ExternalAccess;
using OMN3Core.Components;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.Utils;

using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using OMN2;
using OMN3.Utils;
using TelreTra;
using TelreTra.Managers;
using Xamarin.Forms;

#if __IOS__
using OMN3.Utils.ExternalAccess;
#endif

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

            MessagingCenter.Subscribe<OpenWindow, string>(this, OMN2.Utils.MESSAGE_SELECTED_CHANGED, (sender, arg) => { SetSelections(); });
            MessagingCenter.Subscribe<OpenWindow, string>(this, "Import", (sender, arg) => { Import(); });
            MessagingCenter.Subscribe<OpenWindow, string>(this, "ImportFile", (sender, arg) => { Import(); });
            MessagingCenter.Subscribe<OpenWindow, string>(this, "SaveFile", (sender, arg) => { SaveFileToLocalFolder(); });

        }
        #region bindings

        
        public bool ForceReload { set => forceReload = value; }
        public ObservableCollection<GpxFolder> Folders
        {
            set
            {
                _folders = value;
                OnPropertyChanged();
            }
        }

        

        public bool RenameEnabled { get; }

        public DirtyCollection<GpxFile> GpxFiles
        {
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
            set
            {
                _selectedFileIndexValue = value;
                OnSelectFileIndexChange();
            }
        }

        public bool OpenFileEnabled { set { _openFileEnabled = value; _folderSelected = value; } }
        public bool DeleteEnabled
        {
            set
            {
                _deleteEnabled = value;
                _fileSelected = value;
                OnPropertyChanged();
            }
        }
        public bool SingleFileSelected
        {
            set
            {
                _singleFileSelected = value;
                OnPropertyChanged();
            }
        }
        public bool SomethingSelected
        {
            set
            {
                _somethingSelected = value;
                OnPropertyChanged();
            }
        }



        #endregion

        #region Buttons Events



        void OnSelectFileIndexChange()
        {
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


        #region setters
        public ObservableCollection<GpxFile> Gpxs
        {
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
        public string Name
        {
            set
            {
                _name = value;
            }
        }
    }


}
