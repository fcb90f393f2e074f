/*
 * Converts a typed latitude and longitude from the datum chosen in datumPicker to WGS84, shows its
 * grid references in lblResult, and keeps it in _position. Read does the parsing, checking,
 * conversion and display. Go and add-waypoint both call it first, so they act on the current text
 * even if it was never completed, and stop when it fails.
 */
using System;
using ALVATIA.Grids.GPs;
using OMN2.Search;
using OMN2.View;
using OMN3.Services;
using OMN3.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LatLonGridRef : ContentPage
    {
        /// <summary>
        /// The WGS84 position last read.
        /// </summary>
        private Measurement _position;

        public LatLonGridRef()
        {
            InitializeComponent();
                    }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        private void DatumIndexChanged(object sender, EventArgs e)
        {
            // Re-reads only when there is text, so switching datum on an empty box raises no
            // alert.
            if (!string.IsNullOrWhiteSpace(tbLatLon.Text))
                Read();
        }

        private void LatLon_Completed(object sender, EventArgs e)
        {
            Read();
        }

        private void BtnGo_Tapped(object sender, EventArgs e)
        {
            if (Read() == null)
                return;
            ViewUtils.UTMSearch = _position;
            FindMainView.FindPopUpLandOnLocation(isUTM: true);
        }

        private void AddWaypointTapped(object sender, EventArgs e)
        {
            if (Read() == null)
                return;
            // AddWaypointAtDouble takes longitude before latitude.
            Main.AddWaypointAtDouble(_position.Longitude.Value, _position.Latitude.Value);
            _ = App.AlertAsync("Waypoint added");
        }

        /// <summary>
        /// The WGS84 position of the latitude and longitude typed in the datum chosen, shown in the
        /// other systems; null, with a notice, when the text is none.
        /// </summary>
        private Measurement Read()
        {
            var typed = new UTMSearch().convert(tbLatLon.Text);
            // Out-of-range values are rejected, e.g. a latitude of 95 or a longitude of -181.
            if (typed.Latitude == null || Math.Abs(typed.Latitude.Value) > 90 || Math.Abs(typed.Longitude.Value) > 180)
            {
                _ = App.AlertAsync($"\"{tbLatLon.Text}\" is not a latitude and longitude");
                // _position is cleared so a failed read never leaves an older position for Go or
                // add-waypoint.
                return _position = null;
            }

            IGP position = new GPGrid_WGS84 { Latitude = typed.Latitude, Longitude = typed.Longitude };
            // Index 0 takes the text as WGS84; index 1 reads it as OSGB latitude and longitude and
            // any higher index as OSI, and ConvertTo writes the WGS84 result into the fresh
            // position through ref.
            if (datumPicker.SelectedIndex > 0)
            {
                position = new GPGrid_WGS84();
                GPConvert.ConvertTo(ref position, datumPicker.SelectedIndex == 1
                    ? new GPGrid_OSGBLatLon { latitudeValue = typed.Latitude.Value, longitudeValue = typed.Longitude.Value }
                    : (IGP)new GPGrid_OSILatLon { latitudeValue = typed.Latitude.Value, longitudeValue = typed.Longitude.Value });
            }
            var wgs84 = (GPGrid_WGS84)position;
            _position = new Measurement { Latitude = wgs84.Latitude, Longitude = wgs84.Longitude };
            lblResult.Text = Main.GridReferences(wgs84.Latitude.Value, wgs84.Longitude.Value, 1);
            return _position;
        }
    }
}
