/*
 * Splash page whose content comes from its XAML; the code adds nothing beyond loading it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OMN3.UI;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Splash : ContentPage {

		public Splash() {
			InitializeComponent();
		}

		private void Animate() {
		}

		protected override void OnAppearing() {
		}

		protected override void OnDisappearing() {
		}
	}
}
