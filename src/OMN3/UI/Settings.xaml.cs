using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Settings : ContentPage {

		/// <summary>
		/// Builds the settings menu from its XAML before any item can be tapped.
		/// </summary>
		public Settings() {
			InitializeComponent();
		}


		private async void ItemTapped(Object sender, ItemTappedEventArgs e) {
		}

		private void OnCancel(Object sender, EventArgs e) {
			Navigation.PopAsync();
		}
	}
}
