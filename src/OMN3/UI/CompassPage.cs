/*
 * Shows the GPS heading as a whole number of degrees in one large centred label. It follows
 * location changes only while the page is on screen: OnAppearing subscribes and OnDisappearing
 * unsubscribes, so a hidden page is not updated.
 */
using System.Globalization;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// Shows the heading the GPS device reports, as it changes.
    /// </summary>
    public class CompassPage : ContentPage
    {
        private readonly Label _heading = new Label { FontSize = 48, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        private readonly IGPSConnectionService _gps = App.Resolve<IGPSConnectionService>();

        public CompassPage()
        {
            Content = _heading;
            // Fills the label once at construction, so it is not blank before the first location
            // change.
            ShowHeading();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _gps.LocationChanged += ShowHeading;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _gps.LocationChanged -= ShowHeading;
        }

        private void ShowHeading()
        {
            // With no location or heading, 0° is shown, and a fractional heading such as 271.6
            // reads 272°.
            _heading.Text = (_gps.Location?.Heading ?? 0).ToString("F0", CultureInfo.InvariantCulture) + "°";
        }
    }
}
