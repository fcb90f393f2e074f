/*
 * Builds the GPX manager's flat list of folders and files, creates folders, moves items between
 * folders on disk and in the lists, and merges stored items in after a cloud sync.
 * Globals.GPXFolders and Globals.GPXFiles hold the tree, and each folder's Elements is wired to
 * OnCollectionChanged. Moving an item must run in order: forget its sync records, move it on disk,
 * take it out of its old list, then give it its new parent and list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using OMN3.Resources;
using RENVAVAN.ViewModels;
using TelreTra.Interfaces;
using GpxFile = RENVAVAN.ViewModels.GpxFile;

namespace OMN3.ViewModels
{
    public partial class GMViewModel
    {
        /// <summary>
        /// The folder new and imported files go into.
        /// </summary>
        public string ListingTitle => Controller.CurrentOpenFolder?.Name ?? Globals.DirIdentifier;

        /// <summary>
        /// Lists the folders, each followed by what it holds, then the top-level files, and
        /// watches every folder for files added to it.
        /// </summary>
        public void LoadItems()
        {
            foreach (var folder in AllFolders(Globals.GPXFolders))
            {
                // Removing the handler before adding it keeps one subscription per folder when
                // LoadItems runs again.
                folder.Elements.CollectionChanged -= OnCollectionChanged;
                folder.Elements.CollectionChanged += OnCollectionChanged;
            }
            // Flatten walks depth-first, parent before children, so folder A holding file f and
            // folder B gives A, f, B, followed by the top-level files.
            Items = new ObservableCollection<INotifyPropertyChanged>(Flatten(Globals.GPXFolders).Concat(Globals.GPXFiles));
        }

        /// <summary>
        /// Lazily yields each item, then, for a folder, all of its descendants in the same order.
        /// </summary>
        static IEnumerable<GMItem> Flatten(IEnumerable<GMItem> aItems)
        {
            foreach (var item in aItems)
            {
                yield return item;
                if (item is GpxFolder folder)
                    foreach (var child in Flatten(folder.Elements))
                        yield return child;
            }
        }

        static IEnumerable<GpxFolder> AllFolders(IEnumerable<GMItem> aItems) => Flatten(aItems).OfType<GpxFolder>();

        /// <summary>
        /// Shows the file or folder on the map, or takes it off.
        /// </summary>
        public void ShowOnMap(GMItem aItem, bool aShow)
        {
            if (aShow)
                ExpandTreeViewItem(aItem);
            else
                CollapseTreeViewItem(aItem);
        }

        async void OnNewFolder()
        {
            var name = await App.RequestInputAsync(AppResources.InputName, AppResources.NewFolderTitle, AppResources.OK, AppResources.NewFolder);
            // A null or empty name creates nothing.
            if (string.IsNullOrEmpty(name))
                return;
            var parent = Controller.CurrentOpenFolder;
            // At the top level, both folders and files count as siblings. Inside a folder, only
            // its Elements do. Names are compared exactly.
            var siblings = parent == null ? Globals.GPXFolders.Cast<GMItem>().Concat(Globals.GPXFiles) : parent.Elements;
            if (siblings.Any(x => x.Name == name))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return;
            }
            // Parent is set first because FolderPath builds the path from the chain of parents.
            var folder = new GpxFolder { Name = name, Parent = parent };
            Directory.CreateDirectory(GalleryContext.FolderPath(folder));
            // LoadItems won't see this folder until it runs again, so it is watched here.
            folder.Elements.CollectionChanged += OnCollectionChanged;
            if (parent == null)
            {
                Globals.GPXFolders.Add(folder);
                RefreshUI?.Invoke();
            }
            else
                parent.Elements.Add(folder);
        }

        /// <summary>
        /// Moves the item into the folder the person picks, or to the top level.
        /// </summary>
        async void OnMove(GMItem aItem)
        {
            if (aItem == null)
                return;
            // Leaves out the item and all its descendants, so a folder can't be moved into itself.
            var targets = AllFolders(Globals.GPXFolders).Where(x => x != aItem && !Flatten(new[] { aItem }).Contains(x)).ToList();
            // Entry 0 is the top level, and the rest are paths relative to Root, so Root/A/B lists
            // as A/B and entry i stands for targets[i - 1].
            var names = new[] { Globals.DirIdentifier }.Concat(targets.Select(x => GalleryContext.FolderPath(x).Substring(GalleryContext.Root.Length + 1))).ToArray();
            var answer = await App.Current.MainPage.DisplayActionSheet(AppResources.MoveTo, AppResources.Cancel, null, names);
            // An answer not among the names, such as the cancel choice, gives -1 and moves
            // nothing.
            var index = System.Array.IndexOf(names, answer);
            if (index < 0)
                return;
            var target = index == 0 ? null : targets[index - 1];
            var newPath = Path.Combine(GalleryContext.FolderPath(target), Path.GetFileName(GalleryContext.PathOf(aItem)));
            // Picking the folder the item is already in does nothing.
            if (newPath == GalleryContext.PathOf(aItem))
                return;
            if (File.Exists(newPath) || Directory.Exists(newPath))
            {
                await App.AlertAsync(AppResources.AlertExistWPName);
                return;
            }
            // Records are looked up by the files' current paths, so this must run before Move
            // changes them.
            await GalleryContext.ForgetRecordsAsync(aItem);
            GalleryContext.Move(aItem, newPath);
            // Remove uses the old Parent to find the holding folder, so it must come before Parent
            // is reassigned.
            Globals.Remove(aItem);
            aItem.Parent = target;
            if (target != null)
            {
                // The handler is detached around the add so this add does not reach
                // OnCollectionChanged.
                target.Elements.CollectionChanged -= OnCollectionChanged;
                target.Elements.Add(aItem);
                target.Elements.CollectionChanged += OnCollectionChanged;
            }
            else if (aItem is GpxFile file)
                Globals.GPXFiles.Add(file);
            else
                Globals.GPXFolders.Add((GpxFolder)aItem);
            RefreshUI?.Invoke();
        }

        /// <summary>
        /// Syncs the GPX records with the cloud when someone is signed in and the cloud can be
        /// reached, and lists the files it brought; otherwise says that sync is not available.
        /// </summary>
        async void OnSync()
        {
            var databaseService = App.Resolve<IDatabaseService>();
            if (await databaseService.MobileUserIsLoggedInAsync() && await databaseService.LoadDataFromCloud_CheckIfInternet())
            {
                using (var context = new GalleryContext())
                {
                    // Stored items are merged by path into what is listed, starting with no parent
                    // at the top level.
                    AddStored(Globals.GPXFolders, context.GetGpxFolders(), null);
                    AddStored(Globals.GPXFiles, context.GetGpxFiles(), null);
                }
                // Rebuilds the list and watches any folders the sync added.
                LoadItems();
            }
            else
                await App.AlertAsync(AppResources.SyncNotAvailable);
        }

        /// <summary>
        /// Lists the stored folders and files that are not listed yet, within the folders listed.
        /// </summary>
        static void AddStored(IList aListed, IEnumerable<GMItem> aStored, GpxFolder aParent)
        {
            // The stored items are copied to a list first, since items are added to other lists as
            // the loop runs.
            foreach (var item in aStored.ToList())
            {
                var listed = aListed.Cast<GMItem>().FirstOrDefault(x => GalleryContext.PathOf(x) == GalleryContext.PathOf(item));
                // A folder already listed is kept, and its stored contents are merged into it. A
                // file already listed is left as it is.
                if (listed is GpxFolder folder)
                    AddStored(folder.Elements, ((GpxFolder)item).Elements, folder);
                else if (listed == null)
                {
                    ((OMN2Core.GPX.TreeViewItemBase)item).Parent = aParent;
                    // A new item is attached under the listed folder object, not the stored copy.
                    aListed.Add(item);
                }
            }
        }
    }
}
