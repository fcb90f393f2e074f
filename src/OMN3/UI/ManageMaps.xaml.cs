using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManageMaps : ContentPage {

		/// <summary>
		/// The constructor is private, so only code inside this class can create the page.
		/// </summary>
		private ManageMaps() {
			InitializeComponent();

			// Exactly one of the two navbar buttons is ever visible. iOS shows Edit, and every
			// other platform shows Delete.
			if (DeviceInfo.Platform == DevicePlatform.iOS) {
				navbarButtonDelete.IsVisible = false;
				navbarButtonEdit.IsVisible = true;
			} else {
				navbarButtonDelete.IsVisible = true;
				navbarButtonEdit.IsVisible = false;
			}
		}

		private void Handler(double aPct, string aMessage) {
		}
		
		
		private void ItemTapped(Object sender, ItemTappedEventArgs e) {
		}
		
		
		private void OnCancel(Object sender, EventArgs e) {
		}
		
		
		public void ClosePage() {
		}


		private async void Handle_Clicked(Object sender, EventArgs e) {
		}


		protected override void OnDisappearing() {
		}
	}
}
