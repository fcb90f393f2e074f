using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NationalGridRef : ContentPage {

		/// <summary>
		/// Builds the grid-reference page from its XAML. Named controls are usable only after this
		/// call.
		/// </summary>
		public NationalGridRef() {
			InitializeComponent();
		}


		protected override void OnAppearing() {
		}


		private void Precision_IndexChanged(Object sender, EventArgs e) {
		}


		private void BtnGo_Tapped(Object sender, EventArgs e) {
		}


		private void AddWaypointTapped(Object sender, EventArgs e) {
		}
	}
}
