/*
 * Shows a found place bound to the FindViewModel it is given. The Goto and Add Waypoint buttons
 * run that model's commands, and the nav bar button calls its Close.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OMN3.ViewModels;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlaceDetails : ContentPage {
		private readonly FindViewModel _findViewModel;

		public PlaceDetails(FindViewModel findViewModel) {
			InitializeComponent();
			BindingContext = _findViewModel = findViewModel;
			navbarButton.Clicked += (s, e) => _findViewModel.Close();

			// Only the label differs by platform: Back on iOS, Cancel elsewhere.
			if (DeviceInfo.Platform == DevicePlatform.iOS) {
				navbarButton.Text = "Back";
			} else {
				navbarButton.Text = "Cancel";
			}
		}


		private void GotoClicked(Object sender, EventArgs e) {
			_findViewModel.GotoCommand.Execute(null);
		}

		private void AddWaypointClicked(Object sender, EventArgs e) {
			_findViewModel.AddWayPointCommand.Execute(null);
		}
	}
}
