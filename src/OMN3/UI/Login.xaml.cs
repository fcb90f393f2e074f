using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using OMN3;

namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Login : ContentPage {

		/// <summary>
		/// Builds the sign-in page from its XAML. Named controls exist only after
		/// InitializeComponent has returned.
		/// </summary>
		public Login() {
			InitializeComponent();
		}


		private void SkipClicked(Object sender, EventArgs e) {
		}

		private void LoginClicked(Object sender, EventArgs e) {
		}

		private void ForgotPasswordClicked(Object sender, EventArgs e) {
		}

		private void PrivacyPolicyClicked(Object sender, EventArgs e) {
		}

		private void MelvatraWebsiteClicked(Object sender, EventArgs e) {
		}
	}
}
