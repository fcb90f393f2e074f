using System;

using System.Threading;
using OMN3.ViewModels;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManageMaps : ContentPage {

		/// <summary>
		/// The page of the map manager's window, which shows the progress of the downloads.
		/// </summary>
		public ManageMaps() {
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

			TelreTra.Map.Map.DownloadProgress += ShowDownloadProgress;
		}

		private ManageMapsViewModel ViewModel => (ManageMapsViewModel)BindingContext;

		private double _pct;
		private string _progress;
		private int _showing;

		/// <summary>
		/// Shows the latest progress of the downloads on the main thread, at most twice a second.
		/// </summary>
		private void ShowDownloadProgress(double aPct, string aMessage) {
			_pct = aPct;
			_progress = aMessage;
			if (Interlocked.Exchange(ref _showing, 1) == 1)
				return;
			Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {
				_showing = 0;
				progressBar.Progress = _pct / 100;
				lblProgress.Text = _progress;
				return false;
			});
		}
		
		
		/// <summary>
		/// A product's row shows or hides its maps.
		/// </summary>
		private void ItemTapped(Object sender, ItemTappedEventArgs e) {
			if (e.Item is TelreTra.Map.Map map && map.IsProduct)
				_ = ViewModel.ExpandCollapseAsync(map);
		}
		
		
		private void OnCancel(Object sender, EventArgs e) {
			_ = ViewModel.CancelAsync();
		}
		
		
		public void ClosePage() {
			App.Resolve<IMyMapsWindow>().Close();
		}


		/// <summary>
		/// Removes the selected map's tile stores from disk, once the person agrees.
		/// </summary>
		private async void Handle_Clicked(Object sender, EventArgs e) {
			if (ViewModel.SelectedItem is TelreTra.Map.Map map && !map.IsProduct
				&& await DisplayAlert(Title, $"Remove {map.MapName} from this computer?", "Remove", "Cancel"))
				map.CommandRemove.Execute(null);
		}


		protected override void OnDisappearing() {
		}
	}
}
