using System;
using System.Text.RegularExpressions;
using ALVATIA.Grids.GPs;
using OMN2.Search;
using OMN2.View;
using OMN3.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace OMN3.UI {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NationalGridRef : ContentPage {

		/// <summary>
		/// The precision the position is shown to in the grids, and the position last read.
		/// </summary>
		private int _precisionMeters = 1;
		private Measurement _position;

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
			_precisionMeters = (int)Math.Round(Math.Pow(10, precisionPicker.SelectedIndex));
			if (_position != null)
				lblResult.Text = Main.GridReferences(_position.Latitude.Value, _position.Longitude.Value, _precisionMeters);
		}


		private void GridRef_Completed(object sender, EventArgs e) {
			Read();
		}


		private void BtnGo_Tapped(Object sender, EventArgs e) {
			if (Read() == null)
				return;
			ViewUtils.UTMSearch = _position;
			FindMainView.FindPopUpLandOnLocation(isUTM: true);
		}


		private void AddWaypointTapped(Object sender, EventArgs e) {
			if (Read() == null)
				return;
			Main.AddWaypointAtDouble(_position.Longitude.Value, _position.Latitude.Value);
			_ = App.AlertAsync("Waypoint added");
		}

		/// <summary>
		/// The position of the reference typed, Irish when it has one letter, else British, shown
		/// in the other systems; null, with a notice, when the text is no reference.
		/// </summary>
		private Measurement Read() {
			var text = tbGridRef.Text ?? "";
			IGP position = new GPGrid_WGS84();
			try {
				GPConvert.ConvertTo(ref position, Regex.IsMatch(text, @"^\s*[A-Za-z][\s\d]") ? new GPGrid_OSINatGrid(text) : (IGP)new GPGrid_NatGridUK(text));
			} catch (FormatException) {
				_ = App.AlertAsync($"\"{text}\" is not a grid reference, e.g. NN 16667 71285 or O 159 346");
				return _position = null;
			}
			var wgs84 = (GPGrid_WGS84)position;
			_position = new Measurement { Latitude = wgs84.Latitude, Longitude = wgs84.Longitude };
			lblResult.Text = Main.GridReferences(wgs84.Latitude.Value, wgs84.Longitude.Value, _precisionMeters);
			return _position;
		}
	}
}
