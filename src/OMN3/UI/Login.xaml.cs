/*
 * Forwards each button click of the login page to a command of the LoginViewModel set as the
 * page's BindingContext, always passing null as the command parameter.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using OMN3;
using OMN3.ViewModels;

namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Login : ContentPage {

		public Login() {
			InitializeComponent();
		}


		/// <summary>
		/// Casts on every access, so a BindingContext of another type throws InvalidCastException,
		/// and a null one throws NullReferenceException in each handler.
		/// </summary>
		private LoginViewModel ViewModel => (LoginViewModel)BindingContext;

		private void SkipClicked(Object sender, EventArgs e) {
			ViewModel.SkipCommand.Execute(null);
		}

		private void LoginClicked(Object sender, EventArgs e) {
			ViewModel.LoginCommand.Execute(null);
		}

		private void ForgotPasswordClicked(Object sender, EventArgs e) {
			ViewModel.HelpLoggingInUrlCommand.Execute(null);
		}

		private void PrivacyPolicyClicked(Object sender, EventArgs e) {
			ViewModel.PrivacyPolicyUrlCommand.Execute(null);
		}

		private void MelvatraWebsiteClicked(Object sender, EventArgs e) {
			ViewModel.MelvatraComUrlCommand.Execute(null);
		}
	}
}
