using System;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;
using TelreTra.DataObject;
using System.IO.Compression;
using OMN3.Abstractions;

using OMN2Core.GPX.GPX11;
namespace OMN3.Services
{
    /// <summary>
    /// Marker icon whose name, favourite flag and image are loaded from the local database, keyed
    /// by Id.
    /// </summary>
    public class MelvatraIcon : BaseViewModel
    {
        private byte[] _bytes;
        private string _displayName;
        private bool _favourite;
        private string _folderName;
        private TelreTra.DataObject.IconDb _iconDb;

        private string _IconName;
        private string _resourceName;
        private SKImage _icon;

        private ImageSource iconSource;

        string _id;
        bool _isSelected;

        public MelvatraIcon()
        {
        }
        public string Id
        {
            get => _id;
            set
            {
                _id = value;
            }
        }
        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
            }
        }
        public string FolderName
        {
            set
            {
                _folderName = value;
            }
        }

        /// <summary>
        /// The name of the folder the icon is filed under; the same value FolderName sets.
        /// </summary>
        public string CategoryName
        {
            get => _folderName;
            set => _folderName = value;
        }

        public bool IsSelected {
            get => _isSelected;
            set {
                _isSelected = value;
            }
        }

        public string IconName
        {
            get => _IconName;
            set => _IconName = value;
        }

        /// <summary>
        /// The folder that holds the icon, or whose own icon it is.
        /// </summary>
        public MelvatraIconFolder Parent { get; set; }

        public Color TintColor { get; set; } = DefaultStyles.iconFGColor;

        public Color FavorColor { get; set; } = DefaultStyles.iconBGColor;

        public Color TintedTextColor { get; set; } = DefaultStyles.iconBGColor;

        /// <summary>
        /// Position of the icon among its folder's icons.
        /// </summary>
        public int Index { get; set; }

        public SKImage Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public ImageSource IconSource => iconSource;
        public bool Favourite
        {
            get => _favourite;
            set => SetProperty(ref _favourite, value);
        }

        public string Expanded
        {
            // Throws if _iconDb has not been assigned yet.
            get => _IconName + _iconDb.Emotion;
        }

        public void SetIcon(SKImage value)
        {
            _icon = value;
            // The stream is re-encoded from _icon each time the source is read, so a later
            // replacement of _icon changes the image shown.
            iconSource = ImageSource.FromStream(() => _icon.Encode().AsStream());
        }

        /// <summary>
        /// Set Id first; the query uses _id, and an unchanged name skips the database reloads.
        /// </summary>
        public async void SetIconName()
        {
            string lIconName = await DependencyService.Get<IDbOps>().GetField( "select IconName from Melvatra where ID = ?",new string[] { _id });
            if (_IconName != lIconName)
            {
                _IconName = lIconName;
                // The icon counts as a favourite when any FavouriteDb row in the MelvatraIcon
                // category names it.
                _favourite = await DependencyService.Get<IDbOps>().GetExists("select FilePath from FavouriteDb where Category = 'MelvatraIcon' and ObjectName = ?", _IconName);
             
                // Both loads are async void and not awaited, so they may finish after this method
                // returns.
                _IconDbAsync(_IconName);
               _iconBitmapAsync(_IconName);
            }
        }
        /// <summary>
        /// Gives the icon its folder, key and shown name in one go.
        /// </summary>
        public void Initialise(string aFolderName, string aIconName, string aDisplayName)
        {
            CategoryName = aFolderName;
            IconName = aIconName;
            DisplayName = aDisplayName;
        }

        /// <summary>
        /// A new icon with the same values, image and folder; its selection is not copied.
        /// </summary>
        public MelvatraIcon CreateCopy()
        {
            return new MelvatraIcon
            {
                _id = _id,
                _IconName = _IconName,
                _displayName = _displayName,
                _folderName = _folderName,
                _favourite = _favourite,
                _bytes = _bytes,
                _iconDb = _iconDb,
                _icon = _icon,
                iconSource = iconSource,
                Parent = Parent,
                TintColor = TintColor,
                FavorColor = FavorColor,
                TintedTextColor = TintedTextColor,
                Index = Index
            };
        }

        /// <summary>
        /// A copy outside any folder.
        /// </summary>
        public MelvatraIcon Clone()
        {
            var copy = CreateCopy();
            copy.Parent = null;
            return copy;
        }

        /// <summary>
        /// A copy outside any folder, filed under aFolderName and shown by that name, as a
        /// folder's own icon, with a key of its own so that it is stored apart from this icon.
        /// </summary>
        public MelvatraIcon Clone(string aFolderName)
        {
            var copy = Clone();
            copy.CategoryName = aFolderName;
            copy.DisplayName = aFolderName;
            copy.Id = null;
            copy.IconName = Guid.NewGuid().ToString();
            return copy;
        }

        public async void ClearBytes()
        {
            _bytes = null;
        }
         public async void Dispose()
        {
            ClearBytes();
            _icon?.Dispose();
            _icon = null;
            iconSource = null;
        }

        private async void _IconDbAsync(string aIconName)
        {
            _iconDb = await DependencyService.Get<IDbOps>().FindIconDb(aIconName);
            _bytes = _iconDb?.IconBytes;
        }

        /// <summary>
        /// The shown name, marked when the icon is a favourite.
        /// </summary>
        public override string ToString()
        {
            return _favourite ? _displayName + " (favourite)" : _displayName;
        }

        #region PrivateMethodsAsync

        private async void _iconBitmapAsync(string value)
        {
            var icon = await DependencyService.Get<IDbOps>().FindSKImage("MelvatraIcon", value);

                    iconSource = ImageSource.FromStream(() => _icon.Encode().AsStream());
            // Raises the change notification for "Icon" after the image and its source are
            // updated.
            SetProperty(ref _icon, icon, "Icon");
        }
        #endregion

    }
}
