using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using OMN3.Data;
using OMN3.UI;
using ALVATIA.Models;
using OMN3.Abstractions;
using OMN3.ViewModels;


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

		private static SettingsViewModel SettingsVM => App.SharedApp.SettingsVM;

		/// <summary>
		/// Whether the person answers yes to the question.
		/// </summary>
		private System.Threading.Tasks.Task<bool> Confirm(string aQuestion) {
			return DisplayAlert(aQuestion, null, "Yes", "No");
		}

		private async void ResetClicked(Object sender, EventArgs e) {
			if (await Confirm(SettingsVM.ResetText))
				SettingsVM.ResetSelections();
		}

		/// <summary>
		/// The icon library goes back to its own icons, names and folders: the icons added, the
		/// changes made and the favourites are removed.
		/// </summary>
		private async void ResetIconsClicked(Object sender, EventArgs e) {
			if (!await Confirm(SettingsVM.ResetIconsText))
				return;
			await ClearTablesAsync("Melvatra", "FavouriteDb", "IconDb");
			Services.IconManager.Clear();
		}

		private async void ResetStylesClicked(Object sender, EventArgs e) {
			if (!await Confirm(SettingsVM.ResetStylesText))
				return;
			await ClearTablesAsync("StyleWpDb", "StyleLineDb");
			MelvatraStyleManager.Clear();
		}

		/// <summary>
		/// Deletes every row of the tables.
		/// </summary>
		private static async System.Threading.Tasks.Task ClearTablesAsync(params string[] aTables) {
			var dbOps = DependencyService.Get<IDbOps>();
			foreach (var table in aTables)
				await dbOps.ExecuteAsync($"delete from {table}");
		}

		/// <summary>
		/// The gazetteer's place files are removed, so the map server's are fetched again.
		/// </summary>
		private async void ResetGazetteerClicked(Object sender, EventArgs e) {
			var folder = Path.Combine(App.appDir, "Gazetteers");
			if (await Confirm(SettingsVM.ResetGazeteerText) && Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		private async void CancelPageClicked(Object sender, EventArgs e) {
			await Navigation.PopAsync();
		}
	}
}
