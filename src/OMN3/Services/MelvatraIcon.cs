using System;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;
using TelreTra.DataObject;
using System.IO.Compression;
using OMN3.ViewModels;
using SkiaSharp.Views.Forms;
using TelreTra.Services;
using OMN3.Abstractions;
using XLabs.Ioc;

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
            set
            {
                _id = value;
            }
        }
        public string DisplayName
        {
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

        public bool IsSelected {
            set {
                _isSelected = value;
            }
        }

        public string IconName
        {
            get => _IconName;
        }
        public bool Favourite
        {
            get => _favourite;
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
        public async void ClearBytes()
        {
        }
         public async void Dispose()
        {
        }

        private async void _IconDbAsync(string aIconName)
        {
        }

        #region PrivateMethodsAsync

        private async void _iconBitmapAsync(string value)
        {
            _icon = await DependencyService.Get<IDbOps>().FindSKImage("MelvatraIcon", value);

                    iconSource = ImageSource.FromStream(() => _icon.Encode().AsStream());
            // Raises the change notification for "Icon" after the image and its source are
            // updated.
            SetProperty(ref _icon, _icon, "Icon");
        }
        #endregion

    }
}
