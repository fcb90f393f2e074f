/*
 * A modal page that takes a file name, resolves it to a full path and makes it UserInfo's current
 * notes file before closing. For a new store, it first opens the Realm database at that path and
 * writes one MetadataDBModel with the map's centre and zoom.
 */
using System;
using System.IO;
using OMN2Core.RTB;
using Realms;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// Asks where the notes store goes and opens it there; a new store also records the map position
    /// it goes with.
    /// </summary>
    public partial class SaveFile : ContentPage
    {
        private readonly IMMC _map;
        private readonly bool _newStore;

        public SaveFile(IMMC aMap, bool aNewStore = false)
        {
            InitializeComponent();
            _map = aMap;
            _newStore = aNewStore;
        }

        private async void SaveClicked(object sender, EventArgs e)
        {
            // With a blank name the page stays open.
            if (string.IsNullOrWhiteSpace(FileNameEntry.Text))
                return;

            // A relative name is resolved against the process's current directory.
            string path = Path.GetFullPath(FileNameEntry.Text);
            if (_newStore)
            {
                var centre = await _map.GetCentreAsync();
                Realm realm = DBShareRealm.ConnectWithDB(path);
                using (realm)
                {
                    realm.Write(() =>
                    {
                        // Without a map centre, the latitude and longitude are stored as 0.
                        realm.Add(new MetadataDBModel { Latitude = centre?.Latitude ?? 0, Longitude = centre?.Longitude ?? 0, Zoom = _map.Zoom });
                    });
                }
            }
            // FileName keeps only the last part of the path, while CurrentFilePath keeps all of
            // it.
            UserInfo.FileName = Path.GetFileName(path);
            UserInfo.CurrentFilePath = path;
            await Navigation.PopModalAsync(true);
        }

        private async void CancelClicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync(true);
        }
    }
}
