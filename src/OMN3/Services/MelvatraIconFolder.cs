using System.Collections.ObjectModel;

using OMN2Core.GPX.GPX11;
namespace OMN3.Services
{
    /// <summary>
    /// Folder of marker icons; Expanded combines the name with the expanded flag, e.g. "Paths" and
    /// true give "PathsTrue".
    /// </summary>
    public class MelvatraIconFolder : BaseViewModel
    {
        private string _folderName;
        private ObservableCollection<MelvatraIcon> _icons = new ObservableCollection<MelvatraIcon>();
        private bool _isExpanded;

        public MelvatraIconFolder()
        {
        }

        /// <summary>
        /// aFolderName is not stored here; set FolderName to give the folder its name.
        /// </summary>
        public MelvatraIconFolder(string aFolderName)
        {
         }
        public string FolderName
        {
            set
            {
                _folderName = value;
            }
        }

        /// <summary>
        /// The folder's name; the same value FolderName sets.
        /// </summary>
        public string DirectoryName
        {
            get => _folderName;
            set => _folderName = value;
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
            }
        }
        public string Expanded
        {
            get => _folderName + _isExpanded;
        }
        public ObservableCollection<MelvatraIcon> Icons
        {
            set {
                _icons = value;
            }
        }

        /// <summary>
        /// The icons filed in the folder; the same collection Icons sets.
        /// </summary>
        public ObservableCollection<MelvatraIcon> MelvatraIcons => _icons;

        /// <summary>
        /// The folder's own icon; "Root" as its IconName marks the root folder.
        /// </summary>
        public MelvatraIcon MelvatraIcon { get; set; }

        /// <summary>
        /// The icon shown for the folder while it is the active one.
        /// </summary>
        public MelvatraIcon ActiveIcon { get; set; } = new MelvatraIcon();

        /// <summary>
        /// Position of the folder in the library.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Depth of the folder in the library's flat list; deeper folders follow their parent.
        /// </summary>
        public int Level { get; set; }

        public void ClearSelection()
        {
            foreach (var icon in _icons)
                icon.IsSelected = false;
        }

        public void SelectAll()
        {
            foreach (var icon in _icons)
                icon.IsSelected = true;
        }
    }
}
