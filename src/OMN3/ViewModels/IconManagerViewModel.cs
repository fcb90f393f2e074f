/*
 * Backs the icon manager screen: it lists icon folders, tracks which folder and which icon are
 * chosen, and runs the commands that create, import, export, rename, move, delete, favourite, sync
 * and hand out icons. The chosen folder and icon are held as indexes, -1 meaning none, and the
 * icon index points into the name-sorted Icons sequence of the chosen folder. Commands call the
 * icon manager service and the database, then call Refresh or RefreshIcons so bound views read the
 * derived properties again. Select is where an icon leaves the manager: the map's waypoint editing
 * applies it, and IconChosen is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN3.Abstractions;
using OMN3.Map;
using OMN3.Resources;
using OMN3.Services;
using OMN3.UI;
using OMN3.Utils;
using SkiaSharp;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.Tools;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public partial class IconManagerViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Index into Folders; -1 means no folder, and Icons is then empty.
        /// </summary>
        private int _selectedFolderIndexValue;
        /// <summary>
        /// Index into the sorted Icons sequence, not into the folder's own icon collection; cleared
        /// to -1 whenever the folder changes.
        /// </summary>
        private int _selectedIconIndexValue;
        /// <summary>
        /// Only read by Columns.
        /// </summary>
        private int _windowWidth;
        private INotifyPropertyChanged _selectedItem;

        #endregion Fields

        /// <summary>
        /// Folders is read from the icon manager here and never reassigned in this class;
        /// NewFolderAsync and DeleteAsync look in it right after service calls to find the folders
        /// those calls added or removed.
        /// </summary>
        public IconManagerViewModel()
        {
            Folders = Services.IconManager.IconFolders;
            _selectedFolderIndexValue = -1;
            _selectedIconIndexValue = -1;

            // A null or empty answer from the prompt is refused by NewFolderAsync, which returns
            // false without touching the store.
            NewFolderCommand = new Command(async () => await NewFolderAsync(await App.RequestInputAsync(AppResources.InputName, AppResources.NewFolderTitle, AppResources.OK, AppResources.NewFolder)));
            ImportCommand = new Command(async () =>
            {
                var path = await App.RequestFilePath();
                // A null path means nothing was picked, so no import is attempted.
                if (path != null)
                    await ImportAsync(path);
            });
            ExportCommand = new Command(ExecuteExportCommand);
            RenameCommand = new Command<string>(async aName => await RenameAsync(aName));
            MoveCommand = new Command(OnMove);
            DeleteCommand = new Command(async () => await DeleteAsync());
            FavouriteCommand = new Command(async () => await FavouriteAsync());
            // The command parameter is ignored; the currently chosen icon is the one handed out.
            SelectCommand = new Command<string>(aName => Select(SelectedIcon));
            SyncCommand = new Command(Sync);

            // Icons chosen elsewhere and sent under "iconSelected" take the same path as
            // SelectCommand.
            MessagingCenter.Subscribe<string, MelvatraIcon>(this, "iconSelected", (aSender, aIcon) => Select(aIcon));
            // The icon carried by this message is not used; it only opens the icon picker for
            // waypoints.
            MessagingCenter.Subscribe<string, MelvatraIcon>(this, "MOREICONS", (aSender, aIcon) => _ = App.SelectIconAsync(SelectCommandEnum.Waypoints));
        }

        /// <summary>
        /// Raised with the icon chosen, null when the icon is taken away.
        /// </summary>
        public event Action<MelvatraIcon> IconChosen;

        #region Commands

        public Command<string> SelectCommand { get; internal set; }

        public Command FavouriteCommand { get; internal set; }

        public Command ImportCommand { get; internal set; }

        public Command ExportCommand { get; internal set; }

        public Command NewFolderCommand { get; internal set; }

        public Command<string> RenameCommand { get; internal set; }

        public Command DeleteCommand { get; internal set; }

        public Command MoveCommand { get; internal set; }

        public Command SyncCommand { get; internal set; }

        /// <summary>
        /// Folders is scanned as a flat list in tree order, where a folder's descendants follow it
        /// with a higher Level. With levels [0,1,2,1,0], collapsing the entry at index 1 (level 1)
        /// also collapses index 2 and stops at index 3, whose level is not deeper. If the folder is
        /// not in Folders, IndexOf returns -1 and the scan starts at the first entry.
        /// </summary>
        public void CollapseItem(MelvatraIconFolder folder)
        {
            folder.IsExpanded = false;

            var index = Folders.IndexOf(folder);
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

        /// <summary>
        /// The waypoints of the open GPX files; the one picked is selected, for an icon to be given
        /// to it.
        /// </summary>
        public ObservableCollection<INotifyPropertyChanged> Items { get; set; }

        /// <summary>
        /// Setting this raises no change notification; it only forwards a waypoint selection to
        /// GPXManager.
        /// </summary>
        public INotifyPropertyChanged SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                OnListSelectionChanged();
            }
        }

        private bool isRouteEditing;
        private bool isSyncRunning;
        /// <summary>
        /// Raises a change so the view can show that Sync is busy.
        /// </summary>
        public bool IsSyncRunning { get => isSyncRunning; set { isSyncRunning = value; OnPropertyChanged(); } }

        private bool FolderSelected;

        public RouteEditingIconOption Option { get; set;    }

        public SelectCommandEnum SelectedCommandChoice { get; set; }

        public ObservableCollection<MelvatraIconFolder> Folders { get; set; }

        /// <summary>
        /// Clears the icon index directly, so SelectedIconIndexValue's own notification is skipped;
        /// RefreshIcons then raises SelectedIcon along with the icon lists.
        /// </summary>
        public int SelectedFolderIndexValue
        {
            get { return _selectedFolderIndexValue; }
            set
            {
                _selectedFolderIndexValue = value;
                _selectedIconIndexValue = -1;
                RefreshIcons();
                FolderSelected = true;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A new sorted query is built on every read, so views only see changes when the
        /// property-changed event is raised for it.
        /// </summary>
        public IOrderedEnumerable<MelvatraIcon> Icons
        {
            get
            {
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

        /// <summary>
        /// ElementAtOrDefault yields null for -1 or an index past the end, so this is null when no
        /// folder is chosen.
        /// </summary>
        public MelvatraIconFolder SelectedFolder => Folders.ElementAtOrDefault(_selectedFolderIndexValue);

        public string SelectedFolderName => SelectedFolder?.DirectoryName;

        /// <summary>
        /// The icon chosen in the folder's icons, null when none is.
        /// </summary>
        public MelvatraIcon SelectedIcon
        {
            get => Icons.ElementAtOrDefault(_selectedIconIndexValue);
            // An icon that is not in the current folder gives IndexOf -1, which clears the
            // selection.
            set => SelectedIconIndexValue = Icons.ToList().IndexOf(value);
        }

        /// <summary>
        /// The favourite icons of every folder.
        /// </summary>
        public IEnumerable<MelvatraIcon> Favourites => Folders.SelectMany(folder => folder.MelvatraIcons).Where(icon => icon.Favourite).OrderBy(icon => icon.DisplayName);

        public int SelectedIconIndexValue
        {
            get { return _selectedIconIndexValue; }
            set
            {
                _selectedIconIndexValue = value;
                RaiseCommandChanges();
                OnPropertyChanged();
            }
        }

        public int WindowWidth
        {
            get => _windowWidth; set { _windowWidth = value; }
        }

        /// <summary>
        /// Integer division of the width by 165, never fewer than 4: a width of 1000 gives 6, and a
        /// width of 500 gives 3, which is raised to 4.
        /// </summary>
        public int Columns
        {
            get => Math.Max(Convert.ToInt32(_windowWidth / 165), 4);
        }



        #endregion Properties

        #region Methods

        /// <summary>
        /// Writes the chosen icon's image as a PNG named after it into the folder the person picks.
        /// </summary>
        private async void ExecuteExportCommand()
        {
            var icon = SelectedIcon;
            if (icon?.Icon == null)
                return;
            var path = await App.RequestFilePath();
            if (path == null)
                return;
            // The picked path may be a folder or a file; for a file, the file's folder is used.
            // File.Create overwrites a PNG of the same name already there.
            var folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
            using (var data = icon.Icon.Encode(SKEncodedImageFormat.Png, 100))
            using (var file = File.Create(Path.Combine(folder, icon.DisplayName + ".png")))
                data.SaveTo(file);
        }

        public void Refresh()
        {
            // A new collection instance is built from all open waypoints, so bound lists take the
            // current set.
            Items = new ObservableCollection<INotifyPropertyChanged>(GPXManager.AllWayPoints);
            OnPropertyChanged(nameof(Items));
            // Folders is not reassigned, but raising it makes the view read the collection again.
            OnPropertyChanged(nameof(Folders));
            RefreshIcons();
        }

        /// <summary>
        /// Syncs the icons with the cloud when someone is signed in and the cloud can be reached,
        /// then reads the library again; otherwise says that sync is not available.
        /// </summary>
        public async void Sync()
        {
            var databaseService = App.Resolve<IDatabaseService>();
            // The flag is set before the awaits and cleared after either branch, covering the
            // whole check.
            IsSyncRunning = true;
            // The internet check only runs when a user is logged in, because && short-circuits;
            // both checks must pass before the library is read again.
            if (await databaseService.MobileUserIsLoggedInAsync() && await databaseService.LoadDataFromCloud_CheckIfInternet())
            {
                Services.IconManager.Load();
                Refresh();
            }
            else
                await App.AlertAsync(AppResources.SyncNotAvailable);
            IsSyncRunning = false;
        }

        public void OnFolderSelectionChanged()
        {
        }

        private void RaiseCommandChanges()
        {
        }

        /// <summary>
        /// Each of these properties is computed on read, so raising the change is all that is
        /// needed to refresh them.
        /// </summary>
        private void RefreshIcons()
        {
            OnPropertyChanged(nameof(Icons));
            OnPropertyChanged(nameof(Favourites));
            OnPropertyChanged(nameof(SelectedFolderName));
            OnPropertyChanged(nameof(SelectedIcon));
        }

        public void OnListSelectionChanged()
        {
            // Only waypoints are forwarded; any other item type is ignored.
            if (SelectedItem is Waypoint waypoint)
                GPXManager.SelectItemById(waypoint.Id);
        }

        public void ListFolders_OnPreviewMouseDown()
        {
        }

        public void ListIcons_OnPreviewMouseDown()
        {
        }

        /// <summary>
        /// A new empty folder, kept in the store by its own icon, which bears its name.
        /// </summary>
        public async Task<bool> NewFolderAsync(string aName)
        {
            if (string.IsNullOrEmpty(aName))
                return false;
            // The name check is an exact, case-sensitive match on folder names.
            if (Folders.Any(folder => folder.DirectoryName == aName))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return false;
            }
            // A folder is created by adding a blank icon whose category and name are both the
            // folder name.
            await Services.IconManager.AddIconAsync(new MelvatraIcon(), aName, aName);
            // Last throws InvalidOperationException if no folder with this name is in Folders
            // after the add.
            var created = Folders.Last(folder => folder.DirectoryName == aName);
            await MelvatraIconTools.UpdateMelvatraIconAsync(created.MelvatraIcon);
            Refresh();
            // Selecting the new folder also clears the icon selection.
            SelectedFolderIndexValue = Folders.IndexOf(created);
            return true;
        }

        /// <summary>
        /// Files the image as an icon, named after its file, in the chosen folder; its image goes
        /// into the store's icons.
        /// </summary>
        public async Task<MelvatraIcon> ImportAsync(string aPath)
        {
            var folder = SelectedFolder;
            // The folder whose own icon is named "Root" takes no icons; OnMove leaves it out of
            // its choices for the same reason.
            if (folder == null || folder.MelvatraIcon.IconName == "Root")
            {
                await App.AlertAsync(AppResources.ChooseIconFolder);
                return null;
            }
            // A missing file and data that SkiaSharp cannot decode both end in the same
            // not-an-image alert.
            var bytes = File.Exists(aPath) ? File.ReadAllBytes(aPath) : null;
            var image = bytes == null ? null : SKImage.FromEncodedData(bytes);
            if (image == null)
            {
                await App.AlertAsync(AppResources.NotAnImage);
                return null;
            }
            var name = Path.GetFileNameWithoutExtension(aPath);
            // The icon's name comes from the file name without its extension, so "flag.png"
            // becomes "flag".
            if (await Services.IconManager.HasDuplicateDisplayNameAsync(name))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return null;
            }
            var icon = new MelvatraIcon { CategoryName = folder.DirectoryName };
            // The icon is filed under its folder and name first; its IconName is read only after
            // this call, to key the stored image.
            await Services.IconManager.AddIconAsync(icon, folder.DirectoryName, name);
            icon.SetIcon(image);
            // The stored bytes are the file's original encoded bytes, not a re-encoding of the
            // decoded image.
            await App.Resolve<IDatabaseService>().InsertIconAsync(new IconDb { Id = icon.IconName, Name = icon.IconName, IconBytes = bytes });
            await MelvatraIconTools.UpdateMelvatraIconAsync(icon);
            // Only the icon lists are refreshed, because the folder list does not change on
            // import.
            RefreshIcons();
            return icon;
        }

        /// <summary>
        /// Gives the chosen icon, else the chosen folder, the new name; an empty name is refused.
        /// </summary>
        public async Task<bool> RenameAsync(string aNewName)
        {
            if (string.IsNullOrEmpty(aNewName))
                return false;
            // A chosen icon takes priority; the folder is only renamed when no icon is chosen.
            var icon = SelectedIcon;
            if (icon != null)
            {
                if (await Services.IconManager.HasDuplicateDisplayNameAsync(aNewName))
                {
                    await App.AlertAsync(AppResources.AlertExistWPName);
                    return false;
                }
                // The name is set before the service call. Passing the icon's own category keeps
                // it in its folder, while OnMove uses the same call with another folder name to
                // move it.
                icon.DisplayName = aNewName;
                var renamed = await Services.IconManager.RenameIconAsync(icon, icon.CategoryName);
                RefreshIcons();
                return renamed;
            }
            var folder = SelectedFolder;
            if (folder == null)
                return false;
            var done = await Services.IconManager.RenameFolderAsync(folder.DirectoryName, aNewName);
            Refresh();
            // The folder is selected again by object; if it is no longer in Folders, IndexOf gives
            // -1 and the selection clears.
            SelectedFolderIndexValue = Folders.IndexOf(folder);
            return done;
        }

        /// <summary>
        /// Moves the chosen icon into the folder the person picks.
        /// </summary>
        async void OnMove()
        {
            var icon = SelectedIcon;
            if (icon == null)
                return;
            // The choices exclude the icon's current folder and the "Root" folder.
            var names = Folders.Where(folder => folder != icon.Parent && folder.MelvatraIcon.IconName != "Root").Select(folder => folder.DirectoryName).ToArray();
            var answer = await App.Current.MainPage.DisplayActionSheet(AppResources.MoveTo, AppResources.Cancel, null, names);
            // Cancel or dismissing the sheet returns an answer outside names, so nothing is moved.
            if (!names.Contains(answer))
                return;
            await Services.IconManager.RenameIconAsync(icon, answer);
            RefreshIcons();
        }

        /// <summary>
        /// Deletes the chosen icon, else the chosen folder when it holds no icons, from the library
        /// and the store; a folder left empty goes too.
        /// </summary>
        public async Task<bool> DeleteAsync()
        {
            var dbOps = DependencyService.Get<IDbOps>();
            var icon = SelectedIcon;
            // When an icon is chosen, its parent is the folder checked after deletion; otherwise
            // the chosen folder is deleted.
            var folder = icon?.Parent ?? SelectedFolder;
            if (folder == null)
                return false;
            bool deleted;
            if (icon != null)
            {
                deleted = await Services.IconManager.DeleteIconAsync(icon);
                // The database rows, the favourite row and the stored image are removed only when
                // the service reports the icon deleted.
                if (deleted)
                {
                    var databaseService = App.Resolve<IDatabaseService>();
                    await dbOps.ExecuteAsync("delete from Melvatra where ID = ?", icon.Id);
                    await dbOps.ExecuteAsync("delete from FavouriteDb where Category = 'MelvatraIcon' and ObjectName = ?", icon.IconName);
                    var iconDb = await databaseService.GetIconAsync(icon.IconName);
                    if (iconDb != null)
                        await databaseService.DeleteIconAsync(iconDb);
                }
            }
            else
                deleted = await Services.IconManager.DeleteFolderAsync(folder.DirectoryName);
            // The folder no longer being in Folders after the service call is what triggers
            // removing its remaining rows by category and clearing the folder index.
            if (!Folders.Contains(folder))
            {
                await dbOps.ExecuteAsync("delete from Melvatra where CategoryName = ?", folder.DirectoryName);
                _selectedFolderIndexValue = -1;
            }
            // The folder index is written directly above, so Refresh is what makes the view notice
            // the change.
            Refresh();
            return deleted;
        }

        /// <summary>
        /// Makes the chosen icon a favourite, or no longer one.
        /// </summary>
        public async Task FavouriteAsync()
        {
            var icon = SelectedIcon;
            if (icon == null)
                return;
            var dbOps = DependencyService.Get<IDbOps>();
            // The database row is changed according to the current flag before the flag is
            // flipped: a favourite loses its row, and any other icon gains one.
            if (icon.Favourite)
                await dbOps.ExecuteAsync("delete from FavouriteDb where Category = 'MelvatraIcon' and ObjectName = ?", icon.IconName);
            else
                await dbOps.InsertOrReplaceAsync(new FavouriteDb { Category = "MelvatraIcon", ObjectName = icon.IconName, FilePath = icon.CategoryName });
            icon.Favourite = !icon.Favourite;
            OnPropertyChanged(nameof(Icons));
            OnPropertyChanged(nameof(Favourites));
        }

        /// <summary>
        /// Gives the icon to whoever it is chosen for: the selected waypoints, which the map then
        /// draws with it, unless the one who opened the manager takes it back.
        /// </summary>
        public void Select(MelvatraIcon aIcon)
        {
            // With Return, the opener takes the icon through IconChosen; otherwise the map's
            // waypoint editing applies it by display name, with null when the icon is taken away,
            // and the map redraws.
            if (SelectedCommandChoice != SelectCommandEnum.Return)
            {
                Document.SharedInstance.mapLayer.waypointEditAction(EditAction.Icon, aIcon?.DisplayName);
                StaticDataNew.Map?.SpeedRender(false);
            }
            // Raised in both cases, including when aIcon is null.
            IconChosen?.Invoke(aIcon);
        }


        #endregion Methods
    }
}
