/*
 * Drives the main map screen: it fills the statistics tiles with placeholders, then listens to the
 * shared geolocation and statistics view models and pushes their changes onto the map, the tiles
 * and the compass button on the main thread. Toolbar taps set the state manager's location to the
 * main map before pushing the statistics, compass or settings page. The GPS button toggles map
 * following, which only turns on once the geolocation view model connects, and then asks the
 * service to centre the map. Map padding is recomputed from the statistics view's vertical
 * position and size.
 */
using OMN3.Controls;
using OMN3.Resources;
using OMN3.UI;
using StatsViewModel = OMN3.ViewModels.StatsViewModel;
using TelreTra;
using TelreTra.CustomObjects;
using TelreTra.State;
using TelreTra.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreTra.Services.Geolocation;

namespace OMN3
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class MainMapPage : ContentPage
	{
        public MainMapPage()
        {
            InitializeComponent();
            // Position changes from the shared geolocation view model re-centre the map through
            // GeolocationVMPropertyChanged.
            App.SharedApp.GeolocationVM.PropertyChanged += GeolocationVMPropertyChanged;
            // Each statistic gets a tile showing "--" until the statistics view model raises a
            // change under that statistic's name.
            foreach (var item in StatsViewModel.SharedVM.StatsItems)
                StatsView.Add(item, "--");
            StatsViewModel.SharedVM.PropertyChanged += StatsVMPropertyChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Write-only: the compass button shows only while the heading is nonzero, so a heading of
        /// exactly 0 hides it.
        /// </summary>
        public double CompassDirection { set {
                {
                    Map.CompassButtonVisible = value == 0 ? false : true;
                }  } }

        private void StatsClicked(object sender, EventArgs e)
        {
            App.StateManager.Location = OMN3State.StateLocation.MainMap;
            // Navigation is posted to the main thread; the location is already set when the push
            // runs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new StatsPage());
            });
        }

        private void CompassClicked(object sender, EventArgs e)
        {
            App.StateManager.Location = OMN3State.StateLocation.MainMap;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(App.MainCompassPage);
            });
        }

        private void MenuClicked(object sender, EventArgs e)
        {
            App.StateManager.Location = OMN3State.StateLocation.MainMap;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new Settings());
            });
        }

        /// <summary>
        /// Follows the GPS position on the map, connecting the GPS first, or stops following it;
        /// the icon shows which.
        /// </summary>
        private async void GPSClicked(object sender, EventArgs e)
        {
            // The && short-circuits: when following is on, it turns off without connecting; when
            // off, ConnectAsync is awaited and following turns on only if it returns true.
            GeolocationService.Instance.AutoCentre = !GeolocationService.Instance.AutoCentre && await App.SharedApp.GeolocationVM.ConnectAsync();
            // The icon is picked from the new AutoCentre value, so it matches whichever way the
            // toggle went, including a failed connect.
            GpsButton.BackgroundImage = BooleanMapper<string>.GetResultByTrigger(GeolocationService.Instance.AutoCentre, "gpson", "gpsoff");
            GeolocationService.Instance.CentreMapOnLocation(Map);
        }

        void Handle_LongPressed(object sender, EventArgs e)
        {
        }

        private void LockScreen()
        {
            SettingsState.Instance.LockScreen = true;
            Task.Delay(300);
        }

        private void UnlockScreen()
        {
            SettingsState.Instance.LockScreen = false;
            Task.Delay(300);
        }

        void SettingsVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AutomaticMapPosition")
            {
                // A change to AutomaticMapPosition is handled exactly like a GPS button tap, with
                // null sender and arguments.
                GPSClicked(null, null);
            }
        }


        void StatsView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The modifier is 7.5% of the map height, e.g. 60 for an 800-high map; it is added to
            // the top padding and taken from the bottom.
            double modifier = Map.Height * .075;

            switch (e.PropertyName)
            {
                case "X":
                case "Width":
                    break;
                case "Y":
                case "Height":
                    // Only vertical changes recompute padding. Example: MainGridTop 200 high, map
                    // 800: top padding is (200 - 80) + 60 = 180; the cast truncates before the
                    // modifier is added.
                    Map.SetPaddingTop((int)(MainGridTop.Height - 80) + modifier);
                    // The space below the stats view, less the toolbar and a 20 margin, less the
                    // modifier. Example: map 800, StatsView at Y 500 and 100 high, toolbar 60: 800
                    // - 600 - 60 - 20 = 120, minus 60 gives 60.
                    Map.SetPaddingBottom((int)(Map.Height - (StatsView.Y + StatsView.Height) - MapToolbarLayout.Height - 20) - modifier);
                    break;
            }
        }

        void StatisticsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void GeolocationVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Console.WriteLine("geoeventZ");
            // Only PositionLatLon changes re-centre the map; every other property is just logged.
            if (e.PropertyName == "PositionLatLon")
            {
                Console.WriteLine("geoeventZZ");
                GeolocationService.Instance.CentreMapOnLocation(Map);
            }
        }

        void StatsVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A StatisticsList change refreshes MapExtensions._ListeningDistances with a list of
            // the current statistics areas.
            if (e.PropertyName == "StatisticsList")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MapExtensions.MapExtensions._ListeningDistances.Refresh(TelreTra.State.StatisticsState.Instance.Statistics.Areas.ToList());
                });
            }
            else if (sender is StatsViewModel stats)
            {
                // The statistics and the compass's heading go to their tiles and button.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The changed property name doubles as the tile key: its value is read by
                    // reflection from the property of that name, and null shows as an empty
                    // string, so each name in StatsItems must be a string property of
                    // StatsViewModel.
                    if (e.PropertyName == nameof(StatsViewModel.CompassDirection))
                        CompassDirection = stats.CompassDirection;
                    else if (stats.StatsItems.Contains(e.PropertyName))
                        StatsView.UpdateItems(e.PropertyName, (string)typeof(StatsViewModel).GetProperty(e.PropertyName).GetValue(stats) ?? "");
                });
            }
        }

        /// <summary>
        /// A tile's details: its statistic and value.
        /// </summary>
        void StatsItemSelected(object sender, StatsItemEventArgs e)
        {
            // ItemIndex is one-based: index 1 shows StatsItems[0] as the title and the tile's
            // value as the message.
            DisplayAlert(StatsViewModel.SharedVM.StatsItems[e.ItemIndex - 1], e.Item, AppResources.OK);
        }

        void ItemSelected(object sender, ItemSelectedEventArgs e)
        {
        }

        void StatsViewSizeChanged(object sender, EventArgs e)
        {
        }

        void LockedMapTouched(object sender, EventArgs e)
        {
        }

        private void TimerElapsed(object sender, EventArgs e)
        {
        }

        public ICommand ShowAlertCommand
        {
            set
            {
			}
        }

        #region OSX Context Buttons
        //Context Buttons
        public void ShowContextMenu()
        {
        }
        #endregion
    }
}
