using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RENVAVAN.ViewModels;
using TelreTra.Interfaces;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The GPX manager's files and folders as they are kept on disk: a folder of the app's data
    /// folder (Globals.DirIdentifier) whose sub-folders are the manager's folders and whose .gpx
    /// files are its GPX files.
    /// </summary>
    public class GalleryContext : IDisposable
    {
        public GalleryContext()
        {
            Directory.CreateDirectory(Root);
        }

        public static string Root => Path.Combine(App.appDir, Globals.DirIdentifier);

        /// <summary>
        /// The stored file of that name, wherever it is; null when there is none.
        /// </summary>
        public GpxFile GetGpxFileFromName(string aName)
        {
            var path = Directory.EnumerateFiles(Root, aName + ".gpx", SearchOption.AllDirectories).FirstOrDefault();
            return path == null ? null : new GpxFile { Name = aName, FileName = path };
        }

        /// <summary>
        /// The stored folders with their files and sub-folders.
        /// </summary>
        public List<GpxFolder> GetGpxFolders()
        {
            return Directory.EnumerateDirectories(Root).OrderBy(x => x).Select(x => ReadFolder(x, null)).ToList();
        }

        /// <summary>
        /// The files stored at the top level.
        /// </summary>
        public List<GpxFile> GetGpxFiles()
        {
            return ReadFiles(Root, null).ToList();
        }

        /// <summary>
        /// Writes each file into its folder, and returns them.
        /// </summary>
        public List<GpxFile> SaveOrUpdateItems(IEnumerable<GpxFile> aFiles)
        {
            var files = aFiles.ToList();
            foreach (var file in files)
            {
                var folder = FolderPath(file.GmParent);
                Directory.CreateDirectory(folder);
                file.FileName = Path.Combine(folder, file.Name + ".gpx");
                file.Gpx.FileName = file.FileName;
                file.Gpx.FileSave();
            }
            return files;
        }

        public static string FolderPath(GpxFolder aFolder)
        {
            return aFolder == null ? Root : Path.Combine(FolderPath(aFolder.Parent), aFolder.Name);
        }

        public static string PathOf(GMItem aItem) => aItem is GpxFile file ? file.FileName : FolderPath((GpxFolder)aItem);

        /// <summary>
        /// Moves the item's file or folder on disk to the path, and points its files at their new places.
        /// </summary>
        public static void Move(GMItem aItem, string aNewPath)
        {
            var oldPath = PathOf(aItem);
            if (aItem is GpxFile)
                File.Move(oldPath, aNewPath);
            else
                Directory.Move(oldPath, aNewPath);
            foreach (var file in SatPlanSupport.GetAllGpxFile(new[] { aItem }))
            {
                var fileName = aNewPath + file.FileName.Substring(oldPath.Length);
                file.FileName = fileName;
                file.Gpx.FileName = fileName;
            }
        }

        /// <summary>
        /// Marks the sync records of the item's files deleted, so that a sync does not bring the
        /// files back under their old names.
        /// </summary>
        public static async Task ForgetRecordsAsync(GMItem aItem)
        {
            var databaseService = App.Resolve<IDatabaseService>();
            foreach (var file in SatPlanSupport.GetAllGpxFile(new[] { aItem }).ToList())
            {
                var folder = Path.GetRelativePath(Root, Path.GetDirectoryName(file.FileName));
                foreach (var record in (await databaseService.GetGpxDbCollectionByFolderFileAsync(folder == "." ? "" : folder, Path.GetFileName(file.FileName))).ToList())
                    await databaseService.DeleteGpxAsync(record);
            }
        }

        private static GpxFolder ReadFolder(string aPath, GpxFolder aParent)
        {
            var folder = new GpxFolder { Name = Path.GetFileName(aPath), Parent = aParent };
            foreach (var subFolder in Directory.EnumerateDirectories(aPath).OrderBy(x => x))
                folder.Elements.Add(ReadFolder(subFolder, folder));
            foreach (var file in ReadFiles(aPath, folder))
                folder.Elements.Add(file);
            return folder;
        }

        private static IEnumerable<GpxFile> ReadFiles(string aPath, GpxFolder aFolder)
        {
            return Directory.EnumerateFiles(aPath, "*.gpx").OrderBy(x => x)
                .Select(x => new GpxFile { Name = Path.GetFileNameWithoutExtension(x), FileName = x, GmParent = aFolder });
        }

        public void Dispose()
        {
        }
    }
}
