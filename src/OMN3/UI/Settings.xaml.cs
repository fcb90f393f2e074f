/*
 * Lists settings categories from a new SettingsPanelViewModel and pushes the page it creates for
 * the category tapped.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Settings : ContentPage {

		public Settings() {
			InitializeComponent();
			BindingContext = new ViewModels.SettingsPanelViewModel();
		}


		/// <summary>
		/// Opens the page of the settings category tapped.
		/// </summary>
		private async void ItemTapped(Object sender, ItemTappedEventArgs e) {
			var viewModel = (ViewModels.SettingsPanelViewModel)BindingContext;
			// The tapped item must be a string equal to a SettingsType member name. Otherwise the
			// cast or Enum.Parse throws inside this async void handler.
			viewModel.SelectedSetting = (ViewModels.SettingsType)Enum.Parse(typeof(ViewModels.SettingsType), (string)e.Item);
			await Navigation.PushAsync(viewModel.CreateSelectedPage());
		}

		private void OnCancel(Object sender, EventArgs e) {
			Navigation.PopAsync();
		}
	}
}
