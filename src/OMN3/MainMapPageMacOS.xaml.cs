/*
 * Runs the macOS main map screen: it follows the shared statistics view model's compass heading
 * and rotates the compass button to it, and otherwise reacts to taps. A long press locks the
 * screen by moving the map options and buttons to grid row 1 and lowering them in their parent
 * layout; touching the locked map reverses this with row 0 and raising. The sub button shows the
 * context menu, which is hidden again before the sub map page is pushed. The GPS button toggles
 * map following, connecting first when turning it on.
 */
using OMN3.Controls;
using OMN3.UI;
using OMN3.ViewModels;
using TelreTra;
using TelreTra.State;
using TelreTra.Services;
using Syncfusion.SfRadialMenu.XForms;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace OMN3
{
    public partial class MainMapPageMacOS : ContentPage
    {
        public MainMapPageMacOS()
        {
            InitializeComponent();
            // Only CompassDirection changes are acted on, and the button update is posted to the
            // main thread.
            StatsViewModel.SharedVM.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(StatsViewModel.CompassDirection))
                    Device.BeginInvokeOnMainThread(() => CompassDirection = StatsViewModel.SharedVM.CompassDirection);
            };
        }

        /// <summary>
        /// Paints the map again.
        /// </summary>
        public void Refresh()
        {
            Map.SpeedRender();
        }

        public double CompassDirection { set {
                {
                    CompassButton.IsVisible = true;
                    // The button always shows; a heading of 0 rotates it to 45 degrees, any other
                    // value rotates it by that value, e.g. 90 gives 90.
                    CompassButton.Rotation = value == 0 ? 45 : value;
                }  } }

        private void SubClicked(object sender, EventArgs e)
        {
            ShowContextMenu();
        }

        private void SubViewMapClicked(object sender, EventArgs e)
        {
            // IsVisible and IsHidden are set together, mirroring ShowContextMenu, so the menu is
            // hidden even when no page is pushed below.
            ContextMenu.IsVisible = false;
            ContextMenu.IsHidden = true;

            // Without a map no sub map page is pushed, though the menu is already hidden.
            if (Map == null) return;
            var subMapPage = new SubMapPage();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(subMapPage);
            });
        }

        private void CompassClicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(App.CompassBindingPage);
            });
        }

        private void RegisterMouseEvents()
        {
        }

        /// <summary>
        /// Follows the GPS position on the map, connecting the GPS first, or stops following it.
        /// </summary>
        private async void GPSClicked(object sender, EventArgs e)
        {
            // Same short-circuit toggle as the main page: turning off skips connecting, and
            // turning on needs ConnectAsync to return true; no icon changes here.
            TelreTra.Services.Geolocation.GeolocationService.Instance.AutoCentre = !TelreTra.Services.Geolocation.GeolocationService.Instance.AutoCentre && await App.SharedApp.GeolocationVM.ConnectAsync();
        }

        /// <summary>
        /// A long press on the map options locks the screen.
        /// </summary>
        void Handle_LongPressed(object sender, EventArgs e)
        {
            LockScreen();
        }

        private void LockScreen()
        {
            SettingsState.Instance.LockScreen = true;
            Task.Delay(300);

            // Each overlay control moves to row 1 and is lowered; UnlockScreen mirrors this with
            // row 0 and raising, so both must list the same five views.
            Grid.SetRow(MapOptions, 1);
            Grid.SetRow(CompassButton, 1);
            Grid.SetRow(StatsButton, 1);
            Grid.SetRow(ImproveButton, 1);
            Grid.SetRow(MarkObservationButton, 1);
            SetZIndex(MapOptions, 1);
            SetZIndex(ImproveButton, 1);
            SetZIndex(CompassButton, 1);
            SetZIndex(StatsButton, 1);
            SetZIndex(MarkObservationButton, 1);
        }

        private void UnlockScreen()
        {
            SettingsState.Instance.LockScreen = false;
            Task.Delay(300);

            Grid.SetRow(MapOptions, 0);
            Grid.SetRow(CompassButton, 0);
            Grid.SetRow(StatsButton, 0);
            Grid.SetRow(ImproveButton, 0);
            Grid.SetRow(MarkObservationButton, 0);
            SetZIndex(MapOptions, 2);
            SetZIndex(ImproveButton, 2);
            SetZIndex(CompassButton, 2);
            SetZIndex(StatsButton, 2);
            SetZIndex(MarkObservationButton, 2);
        }

        /// <summary>
        /// Puts the view above the map for a z-index above 1, else below it.
        /// </summary>
        private static void SetZIndex(View aView, int aZIndex)
        {
            // Only the comparison with 1 matters: 2 raises, 1 or less lowers. The parent is cast
            // to Layout, so each view passed must sit directly in a Layout.
            if (aZIndex > 1)
                ((Layout)aView.Parent).RaiseChild(aView);
            else
                ((Layout)aView.Parent).LowerChild(aView);
        }

        /// <summary>
        /// Touching the locked map unlocks it.
        /// </summary>
        void LockedMapTouched(object sender, EventArgs e)
        {
            UnlockScreen();
        }
        public ICommand ShowAlertCommand
        {
            set
            {
				// Setting the command only triggers mouse registration on a macOS desktop; the
				// assigned value itself is not stored.
				if (Device.RuntimePlatform == Device.macOS && Device.Idiom == TargetIdiom.Desktop)
					RegisterMouseEvents();
			}
        }

        #region OSX Context Buttons
        //Context Buttons
        public void ShowContextMenu()
        {
            ContextMenu.IsHidden = false;
            ContextMenu.IsVisible = true;
        }
        #endregion
    }
}
