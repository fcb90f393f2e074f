using System;
using OMN3.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LatLonGridRef : ContentPage
    {
        public LatLonGridRef()
        {
            // The page sets up only its XAML here; any datum or coordinate state comes from the
            // bound controls.
            InitializeComponent();
                    }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        private void DatumIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Go and Add Waypoint are separate actions on the same entered coordinates.
        /// </summary>
        private void BtnGo_Tapped(object sender, EventArgs e)
        {
            
        }

        private void AddWaypointTapped(object sender, EventArgs e)
        {

        }
    }
}
