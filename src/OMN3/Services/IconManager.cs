/*
 * Keeps the app's icon library in memory as a list of folders, each with its own folder icon and a
 * list of child icons, and edits that list for add, move, rename, delete and lookup requests. The
 * static constructor runs Load once, which reads the Melvatra records, puts the Root folder first,
 * builds one folder per category and then applies the default colours. The public async members
 * serialise on the single semaphore. The private AddIconAsync and GetSKImage take no lock;
 * CreateFolderFromIconAsync takes the lock itself, so its callers release it first. Renames and
 * moves write icons back through MelvatraIconTools, while the delete members change only the
 * in-memory folders. Reserved names get an alert and a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using TelreTra.Interfaces;
using SkiaSharp;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using Xamarin.Essentials;
using OMN3.Abstractions;
using TelreTra.DataObject;

namespace OMN3.Services
{
    /// <summary>
    /// Static store of the icon library: folders in iconFolders, loaded images cached by display name, and
    /// one async lock shared by the public async members.
    /// </summary>
    public static class IconManager
    {
        /// <summary>
        /// Rendered images keyed by display name and filled only by GetSKImage. An entry is stored
        /// only when loading succeeds, and is then returned for every later request for that name
        /// without looking at the folders again.
        /// </summary>
        private static readonly Dictionary<string, SKImage> IconSkImages = new Dictionary<string, SKImage>();
        /// <summary>
        /// Binary lock for iconFolders. It is not reentrant, so a member that already holds it must release
        /// it before calling another member that waits on it, or it deadlocks.
        /// </summary>
        private static readonly SemaphoreSlim access = new SemaphoreSlim(1, 1);
        /// <summary>
        /// After Load the first entry is the Root folder, and CollapseAll depends on that position.
        /// The other folders follow in the order their category first appears in the Index-ordered
        /// query.
        /// </summary>
        private static ObservableCollection<MelvatraIconFolder> iconFolders = new ObservableCollection<MelvatraIconFolder>();

        /// <summary>
        /// Runs before the first use of any member, so the library is filled before any caller can
        /// read IconFolders. Because Load blocks on the database query, that first use blocks too.
        /// </summary>
        static IconManager()
        {
            Load();
        }

        // SYNCRONOUS PROCESSING
        #region SYNCRONOUS PROCESSING
        private static readonly List<string> ReserveredFolderNames = new List<string> { "Select icon", "Root" };
        private static readonly List<string> ReserveredIconNames = new List<string> { "No Icon" };

        /// <summary>
        /// Matches icons by IconName across both the child lists and the folder icons, then files
        /// the resulting icon under the folder named by its CategoryName. Any exception raised
        /// while filing is caught and ignored, so the caller gets no error result.
        /// </summary>
        private static void AddIcon(MelvatraIcon aMelvatraIcon, bool replace = false)
        {
            // Each folder's own icon is appended after its children, so a child wins over a folder
            // icon with the same IconName in the same folder.
            var existingIcon = iconFolders
                .SelectMany(p => p.MelvatraIcons.Concat(new[] { p.MelvatraIcon }))
                .Where(q => q.IconName == aMelvatraIcon.IconName)
                .FirstOrDefault();

            if (existingIcon != null)
            {
                // With replace set, the swap uses the incoming icon's Parent rather than the
                // folder where the match was found. A Root-named icon replaces the folder icon,
                // and any other icon replaces the match in the child list.
                if (replace)
                {
                    // Remove and release a previous icon so that it can be replaced.
                    Trace.Info("Replacing icon {0} in collection...", nameof(AddIcon));
                    switch (aMelvatraIcon.IconName)
                    {
                        case "Root":
                            aMelvatraIcon.Parent.MelvatraIcon = aMelvatraIcon;
                            break;

                        default:
                            aMelvatraIcon.Parent.MelvatraIcons.Remove(existingIcon);
                            aMelvatraIcon.Parent.MelvatraIcons.Add(aMelvatraIcon);
                            break;
                    }
                }
                else if (!existingIcon.Equals(aMelvatraIcon))
                {
                    Trace.Info("Use existing Icon without replacing it.");
                    // Without replace, a different instance with the same IconName is dropped in
                    // favour of the one already stored, so the filing below works on the stored
                    // instance.
                    aMelvatraIcon = existingIcon;
                }
            }

            // Add outside of existingIcon handler, so its available, too.
            try
            {
                var existingDir = iconFolders
                    .Where(p => p.DirectoryName == aMelvatraIcon.CategoryName)
                    .FirstOrDefault();

                if (existingDir != null)
                {
                    aMelvatraIcon.Parent = existingDir;
                    // A folder whose own icon is still the Root placeholder takes the incoming
                    // icon as its folder icon. Other folders get it as a child, and the Contains
                    // check, which uses Equals, prevents a duplicate entry.
                    switch (existingDir.MelvatraIcon.IconName)
                    {
                        case "Root":
                            existingDir.MelvatraIcon = aMelvatraIcon;
                            break;

                        default:
                            if (!existingDir.MelvatraIcons.Contains(aMelvatraIcon))
                                existingDir.MelvatraIcons.Add(aMelvatraIcon);
                            break;
                    }
                }
                else
                {
                    Trace.Info("Add {0} to iconFolders...", nameof(AddIcon));
                    // Without a matching folder, a new folder is created whose folder icon is the
                    // incoming icon. It is assigned to Parent within the same expression.
                    iconFolders.Add(aMelvatraIcon.Parent = new MelvatraIconFolder
                    {
                        DirectoryName = aMelvatraIcon.CategoryName,
                        MelvatraIcon = aMelvatraIcon
                    });
                }
            }
            catch { }
        }

        /// <summary>
        /// Fills the library from the store: Root first, then a folder for each folder name the
        /// icons are filed under, whose own icon is the one that bears its name.
        /// </summary>
        public static void Load()
        {
            // Blocks on the query result. Ordering by Index keeps each category's icons in Index
            // order, because GroupBy keeps the order of the source elements within each group.
            var records = DependencyService.Get<IDbOps>().QueryAsync<Melvatra>("select * from Melvatra order by \"Index\"").Result;
            // The lock is taken only after the query, so the blocking read happens outside it.
            // Clearing and refilling then happen under the lock.
            access.Wait();
            iconFolders.Clear();
            // The Root folder is rebuilt with a placeholder icon whose IconName and CategoryName
            // are both "Root". Other members test for that name to recognise the Root folder.
            iconFolders.Add(new MelvatraIconFolder { DirectoryName = "Root", MelvatraIcon = new MelvatraIcon { IconName = "Root", CategoryName = "Root" } });
            foreach (var category in records.GroupBy(r => r.CategoryName))
            {
                // The index is the number of folders already present. With Root first, the first
                // category gets 1, the second gets 2, and so on.
                var folder = new MelvatraIconFolder { DirectoryName = category.Key, Index = iconFolders.Count };
                foreach (var record in category)
                {
                    var icon = new MelvatraIcon { Id = record.ID, Index = record.Index, CategoryName = record.CategoryName, DisplayName = record.DisplayName, Parent = folder };
                    icon.SetIconName();
                    // Only the first record whose DisplayName equals the category name becomes the
                    // folder icon. Later records with that name are treated as ordinary children.
                    if (folder.MelvatraIcon == null && record.DisplayName == category.Key)
                        folder.MelvatraIcon = icon;
                    else
                        folder.MelvatraIcons.Add(icon);
                }
                // When no record bears the folder's name, a clone named after the folder stands
                // in. Later code reads folder.MelvatraIcon.IconName and the folder icon's colours
                // without checking for null, so this icon must exist.
                folder.MelvatraIcon = folder.MelvatraIcon ?? new MelvatraIcon().Clone(category.Key);
                iconFolders.Add(folder);
            }
            // Runs while the lock is still held, so the colours that other members copy from
            // folder icons are set before any of them can see the folders.
            MakeDefaultsComply();
            access.Release();
        }

        /// <summary>
        /// Clears the Icon of child icons only. Folder icons and the cached SKImages in
        /// IconSkImages are left as they are.
        /// </summary>
        public static void Dispose()
        {
            foreach (var item in iconFolders)
                foreach (var icon in item.MelvatraIcons)
                    icon.Icon = null;
        }

        /// <summary>
        /// Removes only the first folder with that name. Unlike DeleteFolderAsync, it checks no
        /// reserved names or child icons and does not take the lock.
        /// </summary>
        public static void DeleteFolder(string folderName)
        {
            var directoryToDelete = iconFolders
                .Where(p => p.DirectoryName == folderName)
                .FirstOrDefault();

            if (directoryToDelete != null)
                iconFolders.Remove(directoryToDelete);
        }

        public static void UnSelectAll()
        {
            foreach (var directory in iconFolders)
                directory.ClearSelection();
        }

        public static void SelectAll()
        {
            foreach (var directory in iconFolders)
                directory.SelectAll();
        }

        public static void CollapseAll()
        {
            // Without any Root folder, every folder is collapsed.
            if (iconFolders.Where(p => p.DirectoryName == "Root").Any())
                // The first item in the list is always the root, which is skipped so it stays expanded.
                foreach (var directory in iconFolders.Skip(1))
                    directory.IsExpanded = false;
            else
                foreach (var directory in iconFolders)
                    directory.IsExpanded = false;
        }


        /// <summary>
        /// Empties the folders without the lock and leaves the image cache filled.
        /// </summary>
        public static void Clear()
        {
            iconFolders.Clear();
        }

        /// <summary>
        /// Colours are chosen by the folder icon's IconName, so the Root placeholder gets the root
        /// colours and every other folder gets the folder colours. Every child icon is reset to the
        /// icon defaults, which AddIconAsync later treats as "not chosen".
        /// </summary>
        private static void MakeDefaultsComply()
        {
            foreach (var directory in iconFolders)
            {
                // Root has a different icon
                if (directory.MelvatraIcon.IconName == "Root")
                {
                    directory.MelvatraIcon.DisplayName = "Root";
                    directory.MelvatraIcon.TintColor = DefaultStyles.rootFGIconColor;
                    directory.MelvatraIcon.FavorColor = DefaultStyles.gridItemBG;
                    directory.MelvatraIcon.TintedTextColor = DefaultStyles.gridItemBG;
                    directory.ActiveIcon.TintColor = DefaultStyles.rootActiveIconColor;
                    directory.ActiveIcon.FavorColor = DefaultStyles.gridItemBG;
                    directory.ActiveIcon.TintedTextColor = DefaultStyles.gridItemBG;
                }
                else
                {
                    directory.MelvatraIcon.TintColor = DefaultStyles.folderFGIconColor;
                    directory.MelvatraIcon.FavorColor = DefaultStyles.folderBGIconColor;
                    directory.MelvatraIcon.TintedTextColor = DefaultStyles.folderBGIconColor;
                    directory.ActiveIcon.TintColor = DefaultStyles.activeIconColor;
                    directory.ActiveIcon.FavorColor = DefaultStyles.gridItemBG;
                    directory.ActiveIcon.TintedTextColor = DefaultStyles.gridItemBG;
                }

                // Reset the icon colours to the defaults
                foreach (var icon in directory.MelvatraIcons)
                {
                    icon.TintColor = DefaultStyles.iconFGColor;
                    icon.FavorColor = DefaultStyles.iconBGColor;
                    icon.TintedTextColor = DefaultStyles.iconBGColor;
                }
            }
        }
        #endregion SYNCRONOUS PROCESSING


        // ASYNCRONOUS PROCESSING
        #region ASYNCRONOUS PROCESSING
        private static async Task AddIconAsync(MelvatraIcon aMelvatraIcon)
        {
            // Try to read a directory, if its availabe in iconFolders.
            // Otherwise create one.
            var folders = iconFolders.Where(p => p.DirectoryName == aMelvatraIcon.CategoryName);

            // Any folder with the icon's category counts. The null check can never apply, because
            // Where never returns null.
            if (folders?.Any() ?? false)
            {
                // Iterates lazily over iconFolders, so if several folders share the name the icon is added
                // to each, and Parent ends up as the last one.
                foreach (var folder in folders)
                {
                    aMelvatraIcon.Parent = folder;

                    // A folder still holding the Root placeholder takes the icon as its folder
                    // icon and skips the colour handling below.
                    switch (folder.MelvatraIcon.IconName)
                    {
                        case "Root":
                            folder.MelvatraIcon = aMelvatraIcon;
                            break;

                        default:
                            folder.MelvatraIcons.Add(aMelvatraIcon);
                            // A colour still equal to the default is replaced by the folder icon's
                            // colour, while a colour that was set explicitly is kept. For example,
                            // a TintColor equal to iconFGColor becomes
                            // folder.MelvatraIcon.TintColor.
                            switch (aMelvatraIcon.TintColor.IsDifferentValue(DefaultStyles.iconFGColor))
                            {
                                case false:
                                    aMelvatraIcon.TintColor = folder.MelvatraIcon.TintColor;
                                    break;
                            }
                            switch (aMelvatraIcon.FavorColor.IsDifferentValue(DefaultStyles.iconBGColor))
                            {
                                case false:
                                    aMelvatraIcon.FavorColor = folder.MelvatraIcon.FavorColor;
                                    break;
                            }
                            switch (aMelvatraIcon.TintedTextColor.IsDifferentValue(DefaultStyles.iconBGColor))
                            {
                                case false:
                                    aMelvatraIcon.TintedTextColor = folder.MelvatraIcon.TintedTextColor;
                                    break;
                            }
                            break;
                    }
                }
            }
            else
            {
                // Add a new directory at last positon
                MelvatraIconFolder folder = new MelvatraIconFolder
                {
                    Index = iconFolders.Max(p => (int?)p.Index) + 1 ?? 0,
                    DirectoryName = aMelvatraIcon.CategoryName,
                    MelvatraIcon = aMelvatraIcon
                };
                // The new folder's Index is the largest existing Index plus one, for example 5
                // when the indices run from 0 to 4. With no folders, the nullable Max gives null,
                // so the Index is 0.
                iconFolders.Add(aMelvatraIcon.Parent = folder);

                // Nothing is awaited that could yield, so the body runs synchronously. The caller
                // at 688 holds the lock for the whole call.
                await Task.CompletedTask;
            }
        }

        public static async Task<bool> DeleteFolderAsync(string aFolderName)
        {
            // An empty name returns false without taking the lock.
            if (aFolderName.Length <= 0)
            {
                return false;
            }

            // The name counts as reserved when any reserved name contains it as a substring. For
            // example, "Root" and "oo" are both refused, but "Roots" is not.
            switch (ReserveredFolderNames.Where(p => p.Contains(aFolderName)).Any())
            {
                case false:
                    await access.WaitAsync();

                    // check if directory contains icons
                    var icons = iconFolders.SelectMany(p => p.MelvatraIcons)
                        .Where(q => q.CategoryName == aFolderName)
                        .Any();

                    // A child icon anywhere whose CategoryName is this name keeps the folder. Even
                    // then the method releases the lock and returns true, so a true result does
                    // not mean the folder was removed.
                    if (!icons)
                    {
                        // No icons are present. Therefore, we delete the directory here.
                        var folderToDelete = iconFolders.SingleOrDefault(p => p.DirectoryName == aFolderName);

                        if (folderToDelete != null)
                            iconFolders.Remove(folderToDelete);
                    }

                    access.Release();
                    return true;
                default:
                    await App.DisplayAlertAsync(
                        "Sorry",
                        "The Directory name entered is reserved nas cannot be deleted.",
                        "Ok");
                    return false;
            }

        }

        public static async Task<bool> DeleteIconAsync(MelvatraIcon aMelvatraIcon)
        {
            // A null icon returns false before the lock is taken.
            if (aMelvatraIcon is null)
            {
                return false;
            }

            // The same substring rule as for folders, applied to the IconName against "No Icon".
            // For example, an IconName of "Icon" is refused.
            switch (ReserveredIconNames.Where(p => p.Contains(aMelvatraIcon.IconName)).Any())
            {
                case false:
                    await access.WaitAsync();

                    // Remove Icon from current list.
                    var folder = aMelvatraIcon.Parent;
                    // Null when the icon is not a child of its Parent, for example a folder's own
                    // icon; with the name twice, the first goes.
                    var icon = folder.MelvatraIcons.Where(p => p.IconName == aMelvatraIcon.IconName).FirstOrDefault();
                    // Collection Remove returns false and leaves the list unchanged when given
                    // null or an item that is not in it.
                    folder.MelvatraIcons.Remove(icon);

                    // The folder goes only when its child list is now empty. The Root folder stays
                    // even when it is empty.
                    switch (folder.MelvatraIcons.Count)
                    {
                        case 0:
                            switch (folder.DirectoryName)
                            {
                                case "Root":
                                    break;

                                default:
                                    iconFolders.Remove(folder);
                                    // On macOS, folders with the same name are removed repeatedly
                                    // until the count for that name reaches zero.
                                    while (DeviceInfo.Platform == DevicePlatform.macOS && iconFolders.Count(p => p.DirectoryName == folder.DirectoryName) > 0)
                                    {
                                        ICollection<MelvatraIconFolder> sameNamedFolders;

                                        sameNamedFolders = iconFolders
                                          .Where(p => p.DirectoryName == folder.DirectoryName)
                                          .ToList();

                                        while (sameNamedFolders.Count > 0)
                                        {
                                            MelvatraIconFolder item = sameNamedFolders.FirstOrDefault();
                                            if (item != null)
                                            {
                                                iconFolders.Remove(item);
                                                sameNamedFolders.Remove(item);
                                            }
                                        }
                                    }

                                    // Removes any remaining folders named like the emptied one, so
                                    // no folder with that name is left after this step.
                                    switch (DeviceInfo.Platform == DevicePlatform.macOS)
                                    {
                                        case false:
                                            iconFolders.Where(p => p.DirectoryName == folder.DirectoryName).ToList().ForEach(q => iconFolders.Remove(q));
                                            break;

                                        default:
                                            iconFolders.Where(p => p.DirectoryName == folder.DirectoryName).ToList().ForEach(q => iconFolders.Remove(q));
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    access.Release();
                    return true;

                default:
                    await App.DisplayAlertAsync(
                        "Sorry",
                        "Default Icons and Directory names are reserved and cannot be deleted.",
                        "Ok");
                    return false;
            }
        }

        /// <summary>
        /// Rename works by taking the folder out and adding it back, so it moves to the end of iconFolders
        /// and observers see a remove and an add. A missing folder still returns true.
        /// </summary>
        public static async Task<bool> RenameFolderAsync(string aFolderName, string aNewFolderName)
        {
            bool renamed;

            // Only the old name is checked against the reserved list, using the substring rule.
            // The new name is not checked.
            switch (ReserveredFolderNames.Where(p => p.Contains(aFolderName)).Any())
            {
                case false:
                    await access.WaitAsync();

                    // Get all folders that already use the new name
                    var icons = iconFolders.Where(p => p.DirectoryName == aNewFolderName)
                        .Where(q => q.DirectoryName != aFolderName)
                        .ToList();

                    switch (icons.Count())
                    {
                       
                        case 0:

                            // Get the folder from Directory.
                            var folder = iconFolders
                                .Where(p => p.DirectoryName == aFolderName)
                                .FirstOrDefault();
                            if (folder == null)
                            {
                                access.Release();
                                return true;
                            }

                            // Remove it while it is renamed and add it back afterwards.
                            iconFolders.Remove(folder);
                            try
                            {
                                // Rename the folder
                                folder.DirectoryName = aNewFolderName;

                                // A folder whose own icon is the Root placeholder keeps that icon
                                // unchanged. Only the folder's name and its children change.
                                switch (folder.MelvatraIcon.IconName)
                                {
                                    case "Root":
                                        break;
                        
                                    default:
                                        folder.MelvatraIcon.CategoryName = aNewFolderName;
                                        folder.MelvatraIcon.DisplayName = aNewFolderName;
                                        // Waits on database updates while the folder is out of iconFolders, so
                                        // observers see it missing until the icons are updated.
                                        await TelreTra.Tools.MelvatraIconTools.UpdateMelvatraIconAsync(folder.MelvatraIcon);
                                        break;
                                }

                                // Care for collections
                                foreach (MelvatraIcon icon in folder.MelvatraIcons)
                                {
                                    // Each child's category moves to the new name in memory before
                                    // its database update.
                                    icon.CategoryName = aNewFolderName;
                                    await TelreTra.Tools.MelvatraIconTools.UpdateMelvatraIconAsync(icon, true);
                                }
                            }
                            finally
                            {
                                // Add it back to Directory, also when an update fails
                                iconFolders.Add(folder);

                                access.Release();
                            }
                            renamed = true;
                            break;

                        default:
                            // The folder can't be renamed. Icons with the new folder name could exist.
                            access.Release();
                            await App.DisplayAlertAsync(
                                "Sorry",
                                "This directory " + aNewFolderName + " is already orcupied by icons. Please use Tools Tab and edit the icons first.",
                                "OK");
                            renamed = false;
                            break;
                    }
                    break;

                default:
                    await App.DisplayAlertAsync(
                        "Sorry",
                        "Directory names Root and Select icon are reserved system defaults. These names cannot be changed.",
                        "OK");
                    renamed = false;
                    break;
            }
            return renamed;
        }

        public static async Task<bool> RenameIconAsync(MelvatraIcon aMelvatraIcon, string aNewFolderName)
        {
            bool succeeded;
            // Despite its name, this overload moves the icon to another folder and keeps its
            // DisplayName.
            switch (ReserveredIconNames.Where(p => p.Contains(aMelvatraIcon.IconName)).Any())
            {
                case false:
                    await access.WaitAsync();
                    // When the target is the icon's current category, it falls through to the
                    // plain database update at 579.
                    if (aNewFolderName != aMelvatraIcon.CategoryName)
                    {
                        // Check if there is already an icon with that name.
                        var icon = iconFolders.SelectMany(p => p.MelvatraIcons)
                            .Where(q => q.CategoryName == aNewFolderName)
                            .Where(r => r.DisplayName == aMelvatraIcon.DisplayName)
                            .SingleOrDefault();
                        switch (icon)
                        {
                            case null:
                                // Icon doesn't exist, Update
                                switch (aMelvatraIcon.Parent.MelvatraIcon.IconName)
                                {
                                    case "Root":
                                        // This action would place the icon in two different directories ("Root", and [Folder])
                                        // so we copy the the icon to keep "Root" unchanged and put the copy
                                        // to [Folder].
                                        var copyOfIcon = aMelvatraIcon.CreateCopy();

                                        // Insert copy of icon into collection of new folder
                                        access.Release();
                                        // CreateFolderFromIconAsync and DeleteIconAsync each wait
                                        // on the lock, which is why it was released before these
                                        // calls. The result of the whole call is the result of the
                                        // delete.
                                        copyOfIcon.Parent = await CreateFolderFromIconAsync(copyOfIcon, aNewFolderName);

                                        // Update directory in database
                                        await TelreTra.Tools.MelvatraIconTools.UpdateMelvatraIconAsync(copyOfIcon);
                                        // Removes the original from the Root folder's children.
                                        // The Root folder itself stays even if it becomes empty.
                                        return await DeleteIconAsync(aMelvatraIcon);

                                    default:
                                        // Remove Icon from old collection, because we change the icon directory
                                        // In this case, Root must remain, but the new folder [Folder] will be added
                                        // if it doesn't already exist.
                                        switch (aMelvatraIcon.Parent.DirectoryName)
                                        {
                                            case "Root":
                                                // We use a copy of the current icon. 
                                                break;

                                            default:
                                                // Takes the icon out of its old folder before adding
                                                // it to the new one, so it is not listed in both.
                                                var currentFolder = aMelvatraIcon.Parent;
                                                currentFolder.MelvatraIcons.Remove(aMelvatraIcon);
                                                break;
                                        }

                                        // Insert icon into collection of new folder
                                        var oldFolder = aMelvatraIcon.Parent;
                                        access.Release();
                                        // CreateFolderFromIconAsync adds a copy to the target
                                        // folder, not this instance; this instance's Parent is the
                                        // target folder too.
                                        var newFolder = await CreateFolderFromIconAsync(aMelvatraIcon, aNewFolderName);
                                        // Takes the lock again for the remaining steps. It is
                                        // released at 562.
                                        await access.WaitAsync();

                                        aMelvatraIcon.Parent = newFolder;

                                        // Update icon
                                        var matchingIcon = oldFolder.MelvatraIcons.Where(p => p.CategoryName == aMelvatraIcon.DisplayName).SingleOrDefault();
                                        if (matchingIcon != null)
                                            matchingIcon.CategoryName = aNewFolderName;

                                        // Update directory in database
                                        await TelreTra.Tools.MelvatraIconTools.UpdateMelvatraIconAsync(aMelvatraIcon);
                                        break;
                                }

                                access.Release();
                                succeeded = true;
                                break;
                            default:
                                // Icon already exist
                                access.Release();
                                await App.DisplayAlertAsync(
                                    "Sorry",
                                    "An icon named " + aMelvatraIcon.DisplayName + " already exists.",
                                    "OK");
                                succeeded = false;
                                break;
                        }
                        // Skips the common update below, because each branch above has already
                        // handled the lock and the result.
                        break;
                    }

                    // Update icon and release.
                    await TelreTra.Tools.MelvatraIconTools.UpdateMelvatraIconAsync(aMelvatraIcon);
                    access.Release();
                    succeeded = true;
                    break;
                case true:
                    await App.DisplayAlertAsync(
                        "Sorry",
                        "Default Icons and Directory names are reserved system defaults that cannot be ereased.",
                        "OK");
                    succeeded = false;
                    break;
                default:
                    succeeded = false;
                    break;
            }
            return succeeded;
        }

        public static async Task<bool> RenameIconAsync(MelvatraIcon aMelvatraIcon, string aDisplayName, string aNewFolderName)
        {
            // Insert icon into collection of new folder
            MelvatraIcon newMelvatraIcon = aMelvatraIcon.CreateCopy();
            while (aNewFolderName.Length <= 0) aNewFolderName = Guid.NewGuid().ToString();
            // Initialise gets the folder name, a fresh GUID string and the new display name. The
            // original icon stays where it is, and no reserved-name or duplicate check is made, so
            // the result is always true.
            newMelvatraIcon.Initialise(aNewFolderName, Guid.NewGuid().ToString(), aDisplayName);
            // No lock is held here, which CreateFolderFromIconAsync needs because it waits on the
            // lock itself.
            newMelvatraIcon.Parent = await CreateFolderFromIconAsync(newMelvatraIcon, aNewFolderName);

            // Update directory in database
            await TelreTra.Tools.MelvatraIconTools.UpdateMelvatraIconAsync(newMelvatraIcon);

            return true;
        }

        /// <summary>
        /// Only child icons are searched, so a name used only by a folder icon is not reported. The
        /// comparison is an exact, case-sensitive match.
        /// </summary>
        public static async Task<bool> HasDuplicateDisplayNameAsync(string aDisplayName)
        {
            await access.WaitAsync();

            var icon = iconFolders.SelectMany(p => p.MelvatraIcons)
                .Where(p => p.DisplayName == aDisplayName)
                .FirstOrDefault();

            access.Release();

            switch(icon == null)
            {
                case true:
                    // Display name is not found
                    return false;

                default:
                    // Display name is found
                    return true;
            }
        }

        public static async Task<MelvatraIcon> SelectIconAsync(string aDisplayName, bool aIgnoreNoIcon = false)
        {
            await access.WaitAsync();

            // Searches children and folder icons alike and returns the first icon with that
            // DisplayName.
            var icon = iconFolders.SelectMany(p => p.MelvatraIcons.Concat(new[] { p.MelvatraIcon }))
                .Where(p => p.DisplayName == aDisplayName)
                .FirstOrDefault();

            access.Release();

            switch (icon)
            {
                // When nothing matches and the name is a substring of "No Icon", such as "Icon",
                // the stored "No Icon" icon is returned instead. With aIgnoreNoIcon set, the
                // result stays null. This fallback search runs after the lock has been released.
                case null when ReserveredIconNames.Where(p => p.Contains(aDisplayName)).Any() && !aIgnoreNoIcon:
                    // Return the default icon for reserved display names.
                    return iconFolders.SelectMany(p => p.MelvatraIcons.Concat(new[] { p.MelvatraIcon }))
                              .Where(p => p.DisplayName == "No Icon")
                              .FirstOrDefault();

                default:
                    // Return the icon found, if any
                    return icon;
            }
        }

        public static async Task AddIconAsync(MelvatraIcon aMelvatraIcon, string aNewFolderName, string aNewIconName)
        {
            // The lock is held until after the private AddIconAsync, which does not lock, so the
            // change and the filing happen as one step.
            await access.WaitAsync();

            switch (aMelvatraIcon.CategoryName)
            {
                case null:
                    // Category is empty, adding repair code for backwards compatibility
                    aMelvatraIcon = aMelvatraIcon.Clone();
                    switch (aNewFolderName.Length)
                    {
                        case 0:
                            // The default name counts the children of the first folder, which is
                            // Root after Load. For example, Root with 3 children gives "Icons 3".
                            aNewFolderName = $"Icons {iconFolders.First().MelvatraIcons.Count}"; // Default directory name
                            break;
                    };
                    aMelvatraIcon.Initialise(aNewFolderName, Guid.NewGuid().ToString(), aNewIconName);
                    break;

                default:
                    // This branch changes the caller's instance in place. An empty folder name is
                    // kept here rather than replaced with a default.
                    aMelvatraIcon.CategoryName = aNewFolderName;
                    aMelvatraIcon.IconName = Guid.NewGuid().ToString();
                    switch (aNewIconName.Length)
                    {
                        case 0:
                            aNewIconName = Guid.NewGuid().ToString(); // Default icon name
                            break;
                    };
                    aMelvatraIcon.DisplayName = aNewIconName;
                    break;
            }
            
            await AddIconAsync(aMelvatraIcon);
            access.Release();
        }

        /// <summary>
        /// Factory for an action on a single range. It only copies the arguments and touches no
        /// library state.
        /// </summary>
        public static IconAction CreateIconAction(
            string aTitle,
            ActionType aActionType,
            ComplexRange aRange,
            MelvatraIcon aIconFromIconCategory = null,
            MelvatraIcon aMelvatraIcon = null,
            Func<Task<bool>> aCondition = null)
        {
            return new IconAction
            {
                Title = aTitle,
                ActionType = aActionType,
                Range = aRange,
                IconFromIconCategory = aIconFromIconCategory,
                MelvatraIcon = aMelvatraIcon,
                Condition = aCondition
            };
        }

        /// <summary>
        /// Same as the single-range factory, but it fills RangeSelection instead of Range.
        /// </summary>
        public static IconAction CreateIconAction(
            string aTitle,
            ActionType aActionType,
            ICollection<ComplexRange> aRangeSelection,
            MelvatraIcon aIconFromIconCategory = null,
            MelvatraIcon aMelvatraIcon = null,
            Func<Task<bool>> aCondition = null)
        {
            return new IconAction
            {
                Title = aTitle,
                ActionType = aActionType,
                RangeSelection = aRangeSelection,
                IconFromIconCategory = aIconFromIconCategory,
                MelvatraIcon = aMelvatraIcon,
                Condition = aCondition
            };
        }

        /// <summary>
        /// The work is synchronous and wrapped in a completed task, and it runs without the lock.
        /// </summary>
        public static async Task<SKImage> LoadIconImageAsync(string aName, string aDefaultName = "Select icon (Search mode)")
        {
            return await Task.FromResult(GetSKImage(aName, aDefaultName));
        }

        public static async Task SetNextIndexAsync (string aName, int aIndex)
        {
            // Sets the Index of the first child with that display name, in memory only and without
            // the lock. An unknown name is ignored.
            var icon = iconFolders.SelectMany(p => p.MelvatraIcons)
                .Where(p => p.DisplayName == aName)
                .FirstOrDefault();
            if (icon != null) icon.Index = aIndex;

            await Task.CompletedTask;
        }

        private static SKImage GetSKImage(string aName, string aDefaultName)
        {
            // A cache hit is returned without checking that the icon still exists in the folders.
            if (IconSkImages.ContainsKey(aName))
                return IconSkImages[aName];

            try
            {
                var melvatraIcons = iconFolders.SelectMany(p => p.MelvatraIcons.Concat(new[] { p.MelvatraIcon }));
                // Single throws when no icon, or more than one, has the name. The catch turns that
                // into a null result.
                var currentIcon = melvatraIcons.Where(p => p.DisplayName == aName).Single();
                var icon = PdfIconExtractor.LoadSkiaImage(currentIcon);

                // A null image is not cached, so the next request for the name tries to load it
                // again.
                if (icon is null) return null;
                IconSkImages[aName] = icon;
                return IconSkImages[aName];
            }
            catch { }

            return null;
        }

        private static async Task<MelvatraIconFolder> CreateFolderFromIconAsync(MelvatraIcon aMelvatraIcon, string aFolderName)
        {
            // Waits on the lock itself, so a caller that already holds it must release it first,
            // as the callers at 519, 547 and 603 do.
            await access.WaitAsync();

            // Insert icon into collection of new folder
            MelvatraIconFolder folder = iconFolders
                .Where(p => p.DirectoryName == aFolderName)
                .FirstOrDefault();

            if (folder == null)
            {
                // Add new folder
                iconFolders.Add(folder = new MelvatraIconFolder
                {
                    Index = iconFolders.Max(p => (int?)p.Index) + 1 ?? 0,
                    DirectoryName = aFolderName,
                    MelvatraIcon = aMelvatraIcon.Clone(aFolderName) // Root needs a special icon, which we borrow here
                });
            }
            
            // The passed instance takes the folder's name and the folder icon's colours. Callers
            // rely on this before they store the icon in the database.
            aMelvatraIcon.CategoryName = aFolderName;
            aMelvatraIcon.TintColor = folder.MelvatraIcon.TintColor;
            aMelvatraIcon.FavorColor = folder.MelvatraIcon.FavorColor;
            aMelvatraIcon.TintedTextColor = folder.MelvatraIcon.TintedTextColor;

            // Return the evenually updated parent!
            var copyOfMelvatraIcon = aMelvatraIcon.CreateCopy();
            copyOfMelvatraIcon.Parent = folder;
            // A copy of the icon, not the passed instance, goes into the folder's children, so the
            // caller's instance is not in the list even though its Parent may point to the folder.
            folder.MelvatraIcons.Add(copyOfMelvatraIcon);

            access.Release();
            return await Task.FromResult(folder);
        }
        #endregion ASYNCRONOUS PROCESSING


        // GETTER/SETTER
        #region GETTER/SETTER
        public static ObservableCollection<MelvatraIconFolder> IconFolders
        {
            // Returns the live collection, so callers can change it without taking the lock.
            get => iconFolders;
            // Replacing the collection swaps iconFolders without the lock, and observers bound to the old
            // collection keep the old one.
            set => iconFolders = value;
        }
        #endregion GETTER/SETTER
    }
}
