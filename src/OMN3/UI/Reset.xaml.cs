using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using OMN3.Data;
using OMN3.UI;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Reset : ContentPage {

		/// <summary>
		/// Builds the reset page from its XAML. Named controls exist only once InitializeComponent
		/// has returned.
		/// </summary>
		public Reset() {
			InitializeComponent();
		}


		private async void ResetClicked(Object sender, EventArgs e) {
		}

		private async void ResetIconsClicked(Object sender, EventArgs e) {
		}

		private async void ResetStylesClicked(Object sender, EventArgs e) {
		}

		private async void ResetGazetteerClicked(Object sender, EventArgs e) {
		}

		private async void CancelPageClicked(Object sender, EventArgs e) {
			await Navigation.PopAsync();
		}
	}
}
