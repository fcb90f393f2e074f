/*
 * Loads the GPS marker settings from the shared SettingsViewModel into the controls, then writes
 * each change straight back. The switch and the size slider write back on every change, the two
 * number entries only when completed, and the colour pickers through their changed handlers.
 */
using System;
using System.Linq;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    /// <summary>
    /// The GPS marker settings: icon or colours, the centre and ring colours, the icon's size, and
    /// how long and how far the marker's information is shown.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GPSMarker : ContentPage
    {
        public GPSMarker()
        {
            InitializeComponent();

            // The controls are filled before the handlers below are attached, so loading the
            // values does not write them back.
            switchUI.IsToggled = SettingsVM.GpsUseIcon;
            ttlEntry.Text = SettingsVM.GpsSeconds.ToString();
            GpsLengthSlider.Text = SettingsVM.GpsMetres.ToString();
            gaugeRadius.Value = SettingsVM.GpsIconSize;
            // IndexOf gives -1 for a colour not in ColorPickerView.Colors, which leaves the picker
            // with no selection.
            centreColor.SelectedIndex = IndexOf(SettingsVM.GpsIconC);
            ringColor.SelectedIndex = IndexOf(SettingsVM.GpsIconR);

            switchUI.Toggled += (s, e) => SettingsVM.GpsUseIcon = e.Value;
            // Text that is not a whole number is stored as 0 seconds, and likewise as 0 metres
            // below.
            ttlEntry.Completed += (s, e) => SettingsVM.GpsSeconds = int.TryParse(ttlEntry.Text, out var seconds) ? seconds : 0;
            GpsLengthSlider.Completed += (s, e) => SettingsVM.GpsMetres = int.TryParse(GpsLengthSlider.Text, out var metres) ? metres : 0;
            // The slider value is truncated, so 12.7 stores 12.
            gaugeRadius.ValueChanged += (s, e) => SettingsVM.GpsIconSize = (int)e.NewValue;
        }

        /// <summary>
        /// Each access reads App.SharedApp.SettingsVM afresh rather than keeping a copy.
        /// </summary>
        private static SettingsViewModel SettingsVM => App.SharedApp.SettingsVM;

        private static int IndexOf(Color aColor)
        {
            return ColorPickerView.Colors.Select(c => c.Value).ToList().IndexOf(aColor);
        }

        private void CentreColorChanged(object sender, ColorEventArgs e)
        {
            SettingsVM.GpsIconC = centreColor.SelectedItem;
        }

        private void RingColorChanged(object sender, ColorEventArgs e)
        {
            SettingsVM.GpsIconR = ringColor.SelectedItem;
        }

        private void TracklogPickerIndexChanged(object sender, EventArgs e)
        {
        }

        private void PickerIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
