/*
 * Lists line styles: tapping a row pushes a new LineStyle page onto the navigation stack, and
 * cancelling pops the top page through Close.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LineStyles : ContentPage {

		public LineStyles(RouteEditingLineStyleOption option) {
			InitializeComponent();
		}


		private void ItemTapped(Object sender, ItemTappedEventArgs e) {
			Navigation.PushAsync(new LineStyle());
		}

		public void OnCancel(Object sender, EventArgs e) {
			Close();
		}

		public void Close() {
			Navigation.PopAsync();
		}
	}
}
