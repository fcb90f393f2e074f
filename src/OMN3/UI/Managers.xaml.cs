/*
 * Page whose cancel button pops the top navigation page, while tapping a row does nothing.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Managers : ContentPage {
		public Managers() {
			InitializeComponent();
		}


		private void ItemTapped(Object sender, ItemTappedEventArgs e) {
		}

		public void OnCancel(Object sender, EventArgs e) {
			Navigation.PopAsync();
		}
	}
}
