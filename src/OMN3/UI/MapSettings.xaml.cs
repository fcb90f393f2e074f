/*
 * Edits map settings with three pickers. Orientation and standard stats-bar rows are read from and
 * written to the shared SettingsViewModel. The first extended row is kept in Preferences under
 * "MultipleRows" and "ExtendedFirstRow". The constructor selects each picker's current value by
 * matching item text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapSettings : ContentPage {

		public MapSettings() {
			InitializeComponent();
			// IndexOf gives -1 when the value is not among the items, which leaves nothing
			// selected; the change handlers skip that index.
			orientationPicker.SelectedIndex = orientationPicker.Items.IndexOf(SettingsVM.SupportedOrientation);
			standardRowsPicker.SelectedIndex = standardRowsPicker.Items.IndexOf(SettingsVM.StandardStatsBarRows.ToString());
			FillExtendedRowsPicker();
		}

		private static ViewModels.SettingsViewModel SettingsVM => App.SharedApp.SettingsVM;


		private void FillExtendedRowsPicker() {
			// "1" stands for multiple rows being off. For example, MultipleRows true with
			// ExtendedFirstRow 0 gives "All", and with 3 gives "3".
			string	cur = "1";

			if (Preferences.Get("MultipleRows", false) == true) {
				cur = Preferences.Get("ExtendedFirstRow", 1).ToString();
			}

			if (cur == "0") {
				cur = "All";
			}

			// Falls back to the first item when no item text equals cur. If several items match,
			// the last one wins.
			int	newIndex = 0;
			for (int i = 0; i < extendedRowsPicker.Items.Count; i++)
				if (extendedRowsPicker.Items[i] == cur)
					newIndex = i;

			extendedRowsPicker.SelectedIndex = newIndex;
		}

		private void orientationPicker_SelectedIndexChanged(Object sender, EventArgs e) {
			if (orientationPicker.SelectedIndex >= 0)
				SettingsVM.SupportedOrientation = orientationPicker.Items[orientationPicker.SelectedIndex];
		}

		private void standardRowsPicker_SelectedIndexChanged(Object sender, EventArgs e) {
			if (standardRowsPicker.SelectedIndex >= 0)
				SettingsVM.StandardStatsBarRows = int.Parse(standardRowsPicker.Items[standardRowsPicker.SelectedIndex]);
		}

		/// <summary>
		/// Stores the chosen first extended row as FillExtendedRowsPicker reads it: "All" as 0.
		/// </summary>
		private void extendedRowsPicker_SelectedIndexChanged(Object sender, EventArgs e) {
			if (extendedRowsPicker.SelectedIndex < 0)
				return;

			string	cur = extendedRowsPicker.Items[extendedRowsPicker.SelectedIndex];
			// Choosing "1" turns MultipleRows off, so FillExtendedRowsPicker ignores
			// ExtendedFirstRow and shows "1" again.
			Preferences.Set("MultipleRows", cur != "1");
			Preferences.Set("ExtendedFirstRow", cur == "All" ? 0 : int.Parse(cur));
		}
	}
}
