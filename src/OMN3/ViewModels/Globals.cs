using System.Collections.Generic;
using System.Collections.ObjectModel;
using RENVAVAN.ViewModels;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The GPX manager's folders and top-level files, read from the gallery when first asked for,
    /// and the map they are shown on.
    /// </summary>
    public static class Globals
    {
        private static ObservableCollection<GpxFolder> _gpxFolders;
        private static List<GpxFile> _gpxFiles;

        /// <summary>
        /// The name of the data folder that holds the GPX manager's files.
        /// </summary>
        public const string DirIdentifier = "GPX";

        public static ObservableCollection<GpxFolder> GPXFolders
        {
            get
            {
                if (_gpxFolders == null)
                    using (var context = new GalleryContext())
                        _gpxFolders = new ObservableCollection<GpxFolder>(context.GetGpxFolders());
                return _gpxFolders;
            }
        }

        public static List<GpxFile> GPXFiles
        {
            get
            {
                if (_gpxFiles == null)
                    using (var context = new GalleryContext())
                        _gpxFiles = context.GetGpxFiles();
                return _gpxFiles;
            }
            set => _gpxFiles = value;
        }

        /// <summary>
        /// Takes the item out of the folder or top-level list that holds it.
        /// </summary>
        public static void Remove(GMItem aItem)
        {
            if (aItem is GpxFile file)
                GPXFiles.Remove(file);
            else
                GPXFolders.Remove((GpxFolder)aItem);
            (aItem.Parent as GpxFolder)?.Elements.Remove(aItem);
        }

        public static GMMapController MapController { get; } = new GMMapController();
    }
}
