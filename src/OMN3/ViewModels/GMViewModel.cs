/*
 * Backs a tree of GPX files and folders, with commands to create, import and export files, and it
 * keeps the tree and the map in step. Expanding a node draws its files on the map and zooms to
 * them. Collapsing a node takes its files off the map and clears their selected points. A change
 * to a node's ShowOnMap flag is pushed up through its parent folders. New files are stored through
 * a GalleryContext, and RefreshUI is called so the view can reload. State is shared through
 * Globals.GPXFiles, Globals.GPXFolders, Controller.CurrentOpenFolder and
 * Controller.CurrentMapView, which the methods read and change in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using GPX = ALVATIA.Map.GPX;
using OMN3.Resources;
using OMN2Core.GPX;
using RENVAVAN.ViewModels;
using GpxFile = RENVAVAN.ViewModels.GpxFile;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public partial class GMViewModel : BaseViewModel
    {
        readonly DEViewModel deViewModel;
        /// <summary>
        /// Called after new or changed files are stored, so the owning view can rebuild its
        /// listing; every call site uses a null check, so it may be left unset.
        /// </summary>
        public RefreshUIDelegate RefreshUI;
        readonly OpenViewModel _OpenViewModel;

        readonly System.Collections.Generic.List<string> expandedFoldersIndexs;
        object selectedItem;
        ObservableCollection<INotifyPropertyChanged> items;

        bool isProcessing;
        bool isInAction;
        private Command commandNewFolder;
        private Command commandNewGPX;
        private Command commandImportGPX;
        private Command commandExportGPX;
        private Command commandSync;
        private Command<GMItem> commandMove;
        bool isTapped;

        bool pickerOpen;

        public delegate void RefreshUIDelegate();

        public GMViewModel()
        {
            IsProcessing = false;
            IsInAction = false;

            // Both helper view models are built before the commands, and OnFolderTapped later
            // reuses deViewModel's OpenView.
            _OpenViewModel = new OpenViewModel();  
            deViewModel = new DEViewModel();

            deViewModel.GetFlightAsync(true);

            CommandNewGPX = new Command(OnNewGPX);
            CommandImportGPX = new Command(OnImportGPX);
            CommandExportGPX = new Command(OnExportGPX);
            CommandNewFolder = new Command(OnNewFolder);
            CommandSync = new Command(OnSync);
            CommandMove = new Command<GMItem>(OnMove);
            // Commands are assigned before the items load, so bindings made against the loaded
            // items already find them.
            LoadItems();
        }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (selectedItem == value)
                    return;

                // Reads the old value before storing the new one, so IsInAction tells whether an
                // item was selected before this change, not after it.
                IsInAction = (selectedItem != null);

                selectedItem = value;
                OnPropertyChanged();
            }
        }


        public ObservableCollection<INotifyPropertyChanged> Items
        {
            get => items;
            set
            {
                items = value;
                OnPropertyChanged();
                // ListingTitle is raised here too, so any title derived from the items is
                // refreshed whenever the whole collection is replaced.
                OnPropertyChanged("ListingTitle");
            }
        }

        public bool IsProcessing
        {
            get => isProcessing;
            set
            {
                isProcessing = value;

                OnPropertyChanged();
            }
        }

        public bool IsInAction
        {
            get => isInAction;
            set
            {
                isInAction = value;

                OnPropertyChanged();
            }
        }

        public Command CommandNewFolder
        {
            get => commandNewFolder;
            set { commandNewFolder = value; }
        }
        public Command CommandNewGPX
        {
            get => commandNewGPX;
            set { commandNewGPX = value; }
        }
        public Command CommandImportGPX
        {
            get => commandImportGPX;
            set { commandImportGPX = value; }
        }
        public Command CommandExportGPX
        {
            get => commandExportGPX;
            set { commandExportGPX = value; }
        }
        public Command CommandSync
        {
            get => commandSync;
            set { commandSync = value; }
        }
        public Command<GMItem> CommandMove
        {
            get => commandMove;
            set { commandMove = value; }
        }

        private async void OnExportGPX()
        {
            var allFiles = SatPlanSupport.GetAllGpxFile(items);
            var list = new List<GpxFile>();
            // Files shown on the map take priority; only when none are shown does the export fall
            // back to the map's selected file, or to every file when no file is selected.
            list = allFiles.Where(x => x.ShowOnMap == true).ToList();
            if (list.Count == 0)
            {
                if (!(Controller.CurrentMapView.SelectedItem is BaseGpxFile))
                {
                    list = allFiles.ToList();
                }
                else
                {
                    var Name = ((BaseGpxFile)Controller.CurrentMapView.SelectedItem).Name;
                    // First throws InvalidOperationException when no file has the selected item's
                    // name.
                    list = new List<GpxFile> { allFiles.Where(x => x.Name == Name).First() };
                }
            }
            await OnSaveFilesFromBundle(list);

        }

       

        /// <summary>
        /// Takes out of the selection every point that belongs to the file's tracks, matched by ID,
        /// then clears the map's current point and file selection.
        /// </summary>
        void UnSelectChildren(BaseGpxFile gpxFile)
        {
            // The query is lazy, so the tracks, their segments and their points are walked again
            // for each selected point checked below.
            var pointsThroughBaseGpx = gpxFile.Tracks.SelectMany(x => x.trkseg).SelectMany(x => x.TrackPoints);
            if (GPXManager.SelectedWaypoints.Count() > 0)
            {
                // The selection is copied to a list first, because items leave it while looping.
                var items = GPXManager.SelectedWaypoints.ToList();

                foreach (var itemSelected in items)
                {
                    // Points are matched by Id alone, so a selected point from another file with
                    // the same Id is also unselected.
                    var point = pointsThroughBaseGpx.Where(x => x.Id == itemSelected.Id).FirstOrDefault();

                    if (point != null)
                    {
                        itemSelected.IsSelected = false;

                        Debug.WriteLine($"Removing item { itemSelected.name }");
                    }
                }
            }

            Debug.WriteLine($"Now { GPXManager.SelectedWaypoints.Count() } items are selected");
            // The map's current point and file are cleared even when no selected point belonged to
            // this file.
            Controller.CurrentMapView.UnSelectCurrentPoint();
            Controller.CurrentMapView.UnSelectCurrentGpx();
        }

        //When expanding an item from the treeview programatically, it needs to be refreshed 
        //from outside the TreeViewItem; expanding the node visually first

        private void ExpandTreeViewItem(TreeViewItemBase treeViewItem)
        {
            // Only GMItem nodes are drawn on the map; Expand at the end runs for every node.
            if (treeViewItem is GMItem gMItem)
            {
                using (var context = new GalleryContext())
                {
                    gMItem.IsSelected = true;
                }
                if (treeViewItem is GpxFile gpxFile)
                {
                    
                    // Each track takes the file's line colour before drawing, so the map shows the
                    // file in its chosen colour.
                    gpxFile.ShowOnMap = true;
                    foreach (var track in gpxFile.Tracks)
                    {
                        track.LineStyle = gpxFile.ColorLine;
                    }
                    Controller.CurrentMapView.ShowGpxFileOnMap(gpxFile);

                    // The zoom is queued on the main thread. For example, bounds from latitude 10
                    // to 12 give a span of 2, centred on the bounds' centre.
                    Device.BeginInvokeOnMainThread(async () =>{
                        // The span passed to the zoom is the latitude difference of the bounds.
                        await Globals.MapController.ZoomMapToFitLocationBoundsAsync(Math.Abs(gpxFile.Bounds.MinLatitude - gpxFile.Bounds.MaxLatitude),gpxFile.Bounds.Center,true);
                    }); 

                }
                if (treeViewItem is GpxFolder gpxFolder)
                {
                    using (var context = new GalleryContext())
                    {
                        foreach (var element in gpxFolder.Elements)
                        {
                            if (element is GpxFile gpxFile2)
                            {
                                
                                gpxFile2.ShowOnMap = true;
                                // A folder's files are drawn from the copy looked up by name in
                                // the gallery, while only the tree element gets ShowOnMap set.
                                var fileToShow = context.GetGpxFileFromName(gpxFile2.Name);
                                foreach (var track in fileToShow.Tracks)
                                {
                                    track.LineStyle = fileToShow.ColorLine;
                                }
                                Controller.CurrentMapView.ShowGpxFileOnMap(fileToShow);

                            }
                            else if (element is GpxFolder gpxFolder2)
                            {
                                // Sub-folders are expanded by recursion, and each one queues its
                                // own zoom, so the outer folder's zoom is queued after theirs.
                                ExpandTreeViewItem(gpxFolder2);
                            }
                        }

                        // An empty folder queues no zoom, as its fullBounds would have no files to
                        // cover.
                        if (gpxFolder.Elements.Count() > 0)
                        {
                            Device.BeginInvokeOnMainThread(async () =>{
                                await Globals.MapController.ZoomMapToFitLocationBoundsAsync(Math.Abs(gpxFolder.fullBounds.MinLatitude - gpxFolder.fullBounds.MaxLatitude),gpxFolder.fullBounds.Center,true);
                            });
                        }
                    }
                }
            }
            treeViewItem.Expand();
        }


        private void CollapseTreeViewItem(TreeViewItemBase treeItem)
        {
            using (var context = new GalleryContext())
            {
                if (treeItem is GMItem gMItem)
                {
                    gMItem.IsSelected = false;
                }
                if (treeItem is GpxFile gpxFile)
                {
                    gpxFile.ShowOnMap = false;
                    // The map's centred file is cleared while this file is removed, then set back
                    // from the controller's selected file if there was one.
                    var oldCenteredGpx = Controller.SelectedBaseGpx;
                    Controller.CurrentMapView.CenteredGpx = null;
                    Controller.CurrentMapView.LockMovementOnGpx(false);
                    Controller.CurrentMapView.LockZoomOnGpx(false);
                    Controller.CurrentMapView.UnSelectCurrentGpx();
                    // Points of this file are taken out of the selection before the file leaves
                    // the map.
                    UnSelectChildren(gpxFile);

                    Controller.CurrentMapView.AddOrRemoveGpx(gpxFile);
                    if (oldCenteredGpx != null)
                        Controller.CurrentMapView.CenteredGpx = oldCenteredGpx;
                }
                if (treeItem is GpxFolder gpxFolder)
                {
                    gpxFolder.ShowOnMap = false;
                    foreach (var element in gpxFolder.Elements)
                    {
                        if (element is GpxFile gpxFile2)
                        {
                            gpxFile2.ShowOnMap = false;
                            // Folder files are matched to map items by name; a file that is not on
                            // the map is only flagged as hidden.
                            var gpx = Controller.CurrentMapView.MapGPXItems.Where(x => x.Gpx.Name == gpxFile2.Name).FirstOrDefault();
                            if (gpx != null)
                            {
                                Controller.CurrentMapView.CenteredGpx = null;
                                Controller.CurrentMapView.LockMovementOnGpx(false);
                                Controller.CurrentMapView.LockZoomOnGpx(false);
                                Controller.CurrentMapView.UnSelectCurrentGpx();
                                UnSelectChildren(gpx.Gpx);
                            }


                            if (gpx != null)
                                Controller.CurrentMapView.AddOrRemoveGpx(gpx.Gpx);
                        }
                        if (element is GpxFolder gpxFolder2)
                        {
                            // Sub-folders are collapsed by recursion, so every file below the
                            // folder leaves the map and every node below it is collapsed.
                            CollapseTreeViewItem(gpxFolder2);
                        }
                    }
                }
            }

            treeItem.Collapse();
        }


        private void NodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ShowOnMap changes are passed up; the sender must be a TreeViewItemBase, or the
            // cast throws.
            if(e.PropertyName == "ShowOnMap")
            {
                UpdateParentShowOnMap((TreeViewItemBase)sender);
            }
        }
        private void UpdateParentShowOnMap(TreeViewItemBase item)
        {
            using (var context = new GalleryContext())
            {
                // OnCollectionChanged is detached from every folder during the walk, so no
                // Elements change made here runs it to store files and refresh the view.
                foreach (var folder in Globals.GPXFolders)
                {
                    folder.Elements.CollectionChanged -= OnCollectionChanged;
                }
                GpxFolder parent;
                if (item is GpxFolder)
                {
                    parent = ((GpxFolder)item).Parent;
                }
                else
                {
                    // Any node that is not a folder is cast to GpxFile, so another node type
                    // throws InvalidCastException here.
                    parent = ((GpxFile)item).GmParent;
                }

                if(parent != null)
                {
                    if (parent.Elements.Count() > 0)
                    {
                        // A folder is shown when any of its elements is shown: with three children
                        // of which one is shown, it becomes true; with none shown, false.
                        parent.ShowOnMap = parent.Elements.Where(x => x.ShowOnMap == true).Count() > 0 ? true : false;
                    }
                    else
                    {
                        parent.ShowOnMap = false;
                    }

                    Controller.CurrentMapView.AddOrRemoveGpx(parent as BaseGpxFile);
                    // Recursing here means each level detaches and reattaches the handlers; the
                    // reattach detaches first, so each folder keeps one handler.
                    UpdateParentShowOnMap(parent);
                }
                else
                {
                    // At the top, where there is no parent, only a file without a parent has its
                    // name, flag and colour logged.
                    var file = item as GpxFile;
                    if (file != null)
                    {
                        var message = "GPX File name - ShowOnMap - Gpx file color\n";
                        message += $"        {file.Name} - {file.ShowOnMap} - {file.ColorLine}";
                        Debug.WriteLine(message);
                    }
                }

                // The detach before the attach keeps one handler per folder, even for folders that
                // had none when the walk began.
                using (var context2 = new GalleryContext())
                {
                    foreach (var folder in Globals.GPXFolders)
                    {
                        folder.Elements.CollectionChanged -= OnCollectionChanged;
                        folder.Elements.CollectionChanged += OnCollectionChanged;
                    }
                }
            }
        }
        async void OnNewGPX()
        {
            // Clearing the map selection first keeps the new file from being tied to whatever was
            // selected.
            Controller.CurrentMapView.SelectedItem = null;

            string gpxName = null;

            // With no folder open, the name comes from AddGMItemViewModel; inside a folder, the
            // user is asked for it, with NewGPX as the default text.
            if (Controller.CurrentOpenFolder == null)
            {
                var addGMItemViewModel = new AddGMItemViewModel();
                gpxName = await addGMItemViewModel.GetNewGpxNameAsync();
            }
            else
            {
                gpxName = await App.RequestInputAsync(AppResources.InputName, AppResources.NewGPXTitle, AppResources.OK, text: AppResources.NewGPX);
            }

            // A cancelled or empty name stops here and nothing is created.
            if (string.IsNullOrEmpty(gpxName))
                return;
            //Check if it doesnt already exist
            if (Controller.CurrentOpenFolder != null)
            {
                // Names are checked for duplicates only within the open folder; top-level names
                // are not checked here.
                var existingItems = Controller.CurrentOpenFolder.Elements.Where(x => x.Name == gpxName);
                if (existingItems.Any())
                {
                    await App.AlertAsync(AppResources.AlertExistWPName);
                    // A duplicate shows an alert, then starts the whole prompt again; the restart
                    // is not awaited, and this call returns at once.
                    OnNewGPX();
                    return;
                }
            }
            //Create item and add to list
            var item = new GpxFile(gpxName);
            // The file's Srs is asked for before it is stored.
            item.Srs = await App.RequestAc();
            item.AttachDateTimeStamp();

            if (Controller.CurrentOpenFolder != null)
            {
                // Adding to a folder's Elements runs OnCollectionChanged while it is attached,
                // which stores the file and sets its parent.
                Controller.CurrentOpenFolder.Elements.Add(item);
            }
            else
            {
                var context = new GalleryContext();
                Globals.GPXFiles.Add(item);
                // At the top level, the whole list is stored, and Globals.GPXFiles is replaced by
                // what SaveOrUpdateItems returns.
                Globals.GPXFiles = context.SaveOrUpdateItems(Globals.GPXFiles);
                RefreshUI?.Invoke();
            }
            // GmParent is null for a top level file, as CurrentOpenFolder is null when no folder is
            // open.
            item.GmParent = Controller.CurrentOpenFolder;
            return;
        }
        async void OnImportGPX()
        {
            Controller.CurrentMapView.SelectedItem = null;

            IsProcessing = true;

            // The app directory holds the GPX folder; the names of its entries are used to spot
            // duplicate imports.
            var storedEntries = Directory.EnumerateFileSystemEntries(App.appDir + "/" + Globals.DirIdentifier).Where(x => x.Contains(".DS_Store") == false).ToList();

            //Select file with picker
            var path = await App.RequestFilePath();
            // A cancelled picker or a path that no longer exists ends the import without an alert.
            if (path == null)
            {
                IsProcessing = false;
                return;
            }
            if (!File.Exists(path))
            {
                IsProcessing = false;
                return;
            }

            // Only the extension "gpx" is imported; any other extension gives the ErrorOnFile
            // alert.
            var extension = path.GetEndingExtension();

            switch (extension)
            {
                case "gpx":
                    //Create one GpxFile per gpx with the right name
                    GpxFile importedFile;
                    try
                    {
                        // A file the loader can't read throws InvalidOperationException, which
                        // gives the same alert; break then leads to IsProcessing being reset at
                        // the end.
                        importedFile = GetGpxFromPath(path, App.appDir);
                    }
                    catch (InvalidOperationException)
                    {
                        await App.AlertAsync(AppResources.ErrorOnFile);
                        break;
                    }


                    if (!string.IsNullOrEmpty(importedFile.Name))
                    {
                        var context = new GalleryContext();
                        //Check if not already existing
                        var exist = storedEntries.Where(x => x.GetEndingFolder() == importedFile.Name).Any();

                        if (exist)
                        {
                            //If already exist, show alert and don't add layer
                            await App.AlertAsync(AppResources.AlertDupplicateLayer);
                            // This path returns early and skips the reset at the end, so
                            // IsProcessing is cleared here.
                            IsProcessing = false;
                            return;
                        }
                        importedFile.ImportedFromPath = path;
                        importedFile.Srs = await App.RequestAc();
                        importedFile.AttachDateTimeStamp();

                        // An imported file is added to the open folder, or kept at the top level
                        // when no folder is open.
                        if (Controller.CurrentOpenFolder == null)
                        {
                            Globals.GPXFiles.Add(importedFile);
                            // Only the new file is stored here, while OnNewGPX stores the whole
                            // top-level list.
                            context.SaveOrUpdateItems(new[] { importedFile });
                            RefreshUI?.Invoke();
                        }
                        else
                        {
                        // In a folder, the collection handler stores the file, and GmParent is set
                        // here as well.
                        Controller.CurrentOpenFolder.Elements.Add(importedFile);
                        importedFile.GmParent = Controller.CurrentOpenFolder;
                        }

                        IsProcessing = false;
                    }
                    break;
                default:
                    await App.AlertAsync(AppResources.ErrorOnFile);
                    break;
            }
            IsProcessing = false;


        }
        async void OnExportSelectedGPX()
        {
            // To get all the GPX files to export
            var allFiles = SatPlanSupport.GetAllGpxFile(items);
            var list = new List<GpxFile>();
            // Uses the same selection as OnExportGPX: shown files first, then the map's selected
            // file, then every file.
            list = allFiles.Where(x => x.ShowOnMap == true).ToList();
            if (list.Count == 0)
            {
                if (!(Controller.CurrentMapView.SelectedItem is BaseGpxFile))
                {
                    list = allFiles.ToList();
                }
                else
                {
                    var Name = ((BaseGpxFile)Controller.CurrentMapView.SelectedItem).Name;
                    list = new List<GpxFile> { allFiles.Where(x => x.Name == Name).First() };
                }
            }
            await OnSaveFilesFromBundle(list);
        }

        //Tapped from folder diving arrow
        async void OnFolderTapped()
        {
            // The tap flag is reset at once, before any awaited step, so a later tap is not
            // blocked while this one runs.
            isTapped = false;
            // Can be null if open is centered on a Gpx item.
            // Don't take it into account

            Controller.CurrentMapView.SelectedItem = null;
            if (Controller.CurrentOpenFolder == null)
            {
                using (var context = new GalleryContext())
                {
                    // With no folder open and no folders stored, two warnings are shown one after
                    // the other, and no page opens.
                    if (context.GetGpxFolders().Count() == 0)
                    {
                        await App.Current.MainPage.DisplayAlert(title: AppResources.CommonWarning, message: AppResources.AlertNoGPXFolder, cancel: AppResources.Cancel);
                        await App.Current.MainPage.DisplayAlert(title: AppResources.CommonWarning, message: AppResources.AlertCreateFolder, cancel: AppResources.Cancel);
                        return;
                    }
                }
            }
            // The full-screen page is created once; later taps only notify its LocationFolder so
            // it can update.
            if (deViewModel.OpenView == null)
            {
                await deViewModel.OpenNewFullScreenPageXFAsync();
            }
            else
            {
                deViewModel.OpenView.NotifyPropertyChanged("LocationFolder");
            }
        }

        /// <summary>
        /// A folder's files or sub-folders changed: the files are written to the gallery and the
        /// view is refreshed.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is matched by reference to a folder's Elements collection; if none
            // matches, folder is null and the new files get no parent.
            var folder = AllFolders(Globals.GPXFolders).FirstOrDefault(x => x.Elements == sender);
            // Only GpxFile items among the added ones are handled; for a removal NewItems is null,
            // so nothing is stored, but the view is still refreshed.
            var files = e.NewItems?.OfType<GpxFile>().ToList() ?? new List<GpxFile>();
            foreach (var file in files)
                file.GmParent = folder;
            using (var context = new GalleryContext())
            {
                context.SaveOrUpdateItems(files);
            }
            RefreshUI?.Invoke();
        }

        /// <summary>
        /// A GPX file read from the path, to be kept in the data folder's GPX folder.
        /// </summary>
        GpxFile GetGpxFromPath(string path, string dir)
        {
            var gpx = GPX.LoadFile(path);
            // Only the GPX's FileName is set. For example, path "/tmp/a.gpx" with dir "/data"
            // becomes "/data", then Globals.DirIdentifier, then "a.gpx".
            gpx.FileName = Path.Combine(dir, Globals.DirIdentifier, Path.GetFileName(path));
            return new GpxFile(gpx);
        }

        /// <summary>
        /// Writes the files into the folder the person gives (or the folder of the file path given).
        /// </summary>
        async Task OnSaveFilesFromBundle(List<GpxFile> list)
        {
            var path = await App.RequestFilePath();
            if (string.IsNullOrEmpty(path))
                return;
            // A chosen directory is used as is; a chosen file path gives its folder, so
            // "/docs/out.gpx" writes into "/docs".
            var folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
            // Each file is written by GPXManager.SaveAsFile into that folder; an empty list writes
            // nothing, after the path prompt.
            foreach (var file in list)
                GPXManager.SaveAsFile(file.Gpx, folder);
        }
    }
}
