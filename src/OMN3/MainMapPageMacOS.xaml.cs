using OMN3.Controls;
using TelreTra;
using OMN3Core.Annotations;
using OMN3Core.State;
using OMN3Core.CustomObjects;
using OMN3Core.Mapbox;
using TelreTra.Models.Mapbox;
using OMN3Core.ViewModels;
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
        }

        public void Refresh()
        {
        }

        public double CompassDirection { set {
                {
                    CompassButton.IsVisible = true;
                    // A zero heading draws the button at 45 degrees instead of 0; other values
                    // rotate it by the heading.
                    CompassButton.Rotation = value == 0 ? 45 : value;
                }  } }

        private void SubClicked(object sender, EventArgs e)
        {
        }

        private void SubViewMapClicked(object sender, EventArgs e)
        {
            // The context menu is both hidden and marked hidden before leaving, so it is not left
            // open over the sub-map.
            ContextMenu.IsVisible = false;
            ContextMenu.IsHidden = true;

            // Without a map there is nothing to show beneath, so no sub-map page is pushed.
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
                await Navigation.PushModalAsync(Application.CompassBindingPage);
            });
        }

        private void RegisterMouseEvents()
        {
        }

        private void GPSClicked(object sender, EventArgs e)
        {
        }

        void Handle_LongPressed(object sender, EventArgs e)
        {
        }

        private void LockScreen()
        {
            SettingsState.Instance.LockScreen = true;
            Task.Delay(300);

            // Locking moves the controls to row 1 and drops their z-order to 1; unlocking restores
            // row 0 and z-order 2, so each listed control must appear in both methods.
            Grid.SetRow(MapOptions, 1);
            Grid.SetRow(CompassButton, 1);
            Grid.SetRow(StatsButton, 1);
            Grid.SetRow(ImproveButton, 1);
            Grid.SetRow(MarkObservationButton, 1);
            Grid.SetZIndex(MapOptions, 1);
            Grid.SetZIndex(ImproveButton, 1);
            Grid.SetZIndex(CompassButton, 1);
            Grid.SetZIndex(StatsButton, 1);
            Grid.SetZIndex(MarkObservationButton, 1);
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
            Grid.SetZIndex(MapOptions, 2);
            Grid.SetZIndex(ImproveButton, 2);
            Grid.SetZIndex(CompassButton, 2);
            Grid.SetZIndex(StatsButton, 2);
            Grid.SetZIndex(MarkObservationButton, 2);
        }

        void LockedMapTouched(object sender, EventArgs e)
        {
        }
        public ICommand ShowAlertCommand
        {
            set
            {
				// Mouse events are registered only on a macOS desktop, and only when a command is
				// assigned.
				if (Device.RuntimePlatform == Device.macOS && Device.Idiom == TargetIdiom.Desktop)
					RegisterMouseEvents();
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
