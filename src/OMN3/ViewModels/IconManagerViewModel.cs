using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using OMN3.Services;
using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public partial class IconManagerViewModel : BaseViewModel
    {
        #region Fields

        private int _selectedFolderIndexValue;
        private int _selectedIconIndexValue;
        private int _windowWidth;

        #endregion Fields

        public IconManagerViewModel()
        {
            Folders = Services.IconManager.IconFolders;
            _selectedFolderIndexValue = -1;
        }

        #region Commands

        public Command<string> SelectCommand { get; internal set; }

        public Command FavouriteCommand { get; internal set; }

        public Command ImportCommand { get; internal set; }

        public Command ExportCommand { get; internal set; }

        public Command NewFolderCommand { get; internal set; }

        public Command<string> RenameCommand { get; internal set; }

        public Command DeleteCommand { get; internal set; }

        public Command SyncCommand { get; internal set; }

        public void CollapseItem(MelvatraIconFolder folder)
        {
            folder.IsExpanded = false;

            var index = Folders.IndexOf(folder);
            // Folders is a flat list where a folder's descendants follow it with a higher Level,
            // so the scan stops at the next folder at the same or a shallower level. If the folder
            // is absent, IndexOf returns -1 and the scan starts at the first item.
            for (int i = index + 1; i < Folders.Count; i++)
            {
                var subFolder = Folders[i];
                if (subFolder.Level <= folder.Level)
                    break;

                subFolder.IsExpanded = false;
            }
        }

        public void RefreshItem(INotifyPropertyChanged obj)
        {
        }

        #endregion Commands

        #region Properties

        public ObservableCollection<INotifyPropertyChanged> Items { get; set; }

        private bool isRouteEditing;
        private bool isSyncRunning;
        public bool IsSyncRunning { get => isSyncRunning; set { isSyncRunning = value; OnPropertyChanged(); } }

        private bool FolderSelected;

        public RouteEditingIconOption Option { get; set;    }

        public SelectCommandEnum SelectedCommandChoice { get; set; }

        public ObservableCollection<MelvatraIconFolder> Folders { get; set; }

        public int SelectedFolderIndexValue
        {
            get { return _selectedFolderIndexValue; }
            set
            {
                _selectedFolderIndexValue = value;
                // The icons are refreshed before the change is raised. FolderSelected is set for
                // every value, including -1.
                RefreshIcons();
                FolderSelected = true;
                OnPropertyChanged();
            }
        }

        public IOrderedEnumerable<MelvatraIcon> Icons
        {
            get
            {
                // -1 means no folder is chosen; an empty sorted sequence keeps the return type.
                // Any other index must be valid in Folders.
                if (_selectedFolderIndexValue == -1)
                    return new MelvatraIcon[0].OrderBy(icon => icon.DisplayName);
                else
                    return Folders[_selectedFolderIndexValue].MelvatraIcons.OrderBy(icon => icon.DisplayName);
            }
        }

        /// <summary>
        /// One menu entry per folder: its name, its own icon's image and its colour.
        /// </summary>
        public IEnumerable<IconOptionGroup> IconOptionGroups =>
            Folders.Select(folder => new IconOptionGroup
            {
                Title = folder.DirectoryName,
                Image = folder.MelvatraIcon?.IconSource,
                Colour = (folder.MelvatraIcon?.FavorColor ?? DefaultStyles.folderBGIconColor).ToHex().TrimStart('#')
            });

        public int SelectedIconIndexValue
        {
            get { return _selectedIconIndexValue; }
            set
            {
                _selectedIconIndexValue = value;
                // Command states are updated before the change is raised.
                RaiseCommandChanges();
                OnPropertyChanged();
            }
        }

        public int WindowWidth
        {
            // Setting the width raises no change, so bindings to Columns are not told to re-read
            // it.
            get => _windowWidth; set { _windowWidth = value; }
        }

        public int Columns
        {
            // Integer division by 165 gives whole columns, never fewer than 4: width 1000 gives 6,
            // width 500 gives 3 and so 4.
            get => Math.Max(Convert.ToInt32(_windowWidth / 165), 4);
        }



        #endregion Properties

        #region Methods

        private void ExecuteExportCommand()
        {
        }

        public void Refresh()
        {
            OnPropertyChanged(nameof(Folders));
            RefreshIcons();
        }

        public void Sync()
        {
        }

        public void OnFolderSelectionChanged()
        {
        }

        private void RaiseCommandChanges()
        {
        }

        private void RefreshIcons()
        {
            OnPropertyChanged(nameof(Icons));
        }

        public void OnListSelectionChanged()
        {
        }

        public void ListFolders_OnPreviewMouseDown()
        {
        }

        public void ListIcons_OnPreviewMouseDown()
        {
        }


        #endregion Methods
    }
}
