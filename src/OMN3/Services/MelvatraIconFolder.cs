using OMN3.ViewModels;
using System.IO.Compression;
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
        private ObservableCollection<MelvatraIcon> _icons;
        private bool _isExpanded;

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
        public bool IsExpanded
        {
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
    }
}
