/*
 * Edits the default icons and styles kept in StaticSettings. Each icon cell awaits the icon
 * chooser in Return mode and stores the chosen icon. Each picker lists style names from
 * MelvatraStyleManager and writes the selected name straight into its StaticSettings default. The
 * pickers are refilled on construction, on every appearing and on property change, and the
 * distance entry stores its number when it loses focus.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ALVATIA.Models;
using OMN3.Util;
using OMN3.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OMN3.ViewModels;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconStylesSettings : ContentPage
    {
        public IconStylesSettings()
        {
            InitializeComponent();
            UpdateUI();
                    }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Refilled on each appearing so the lists match the style manager every time the page
            // is shown.
            UpdateUI();
        }
        
        
        /// <summary>
        /// The icon chosen in the icon manager becomes the default icon; the waypoint default is
        /// kept by the icon's shown name, the route and track defaults by its IconName.
        /// </summary>
        private async void WpIconCellTapped(object sender, EventArgs e)
        {
            // A null result, from closing the chooser without an icon, leaves the stored default
            // as it was.
            var icon = await App.SelectIconAsync(SelectCommandEnum.Return);
            if (icon != null)
                StaticSettings.DefaultWpIcon = icon.DisplayName;
        }
      
        private async void RtptIconCellTapped(object sender, EventArgs e)
        {
            var icon = await App.SelectIconAsync(SelectCommandEnum.Return);
            if (icon != null)
                StaticSettings.DefaultRtIcon = icon.IconName;
        }
           
        private async void TkptIconCellTapped(object sender, EventArgs e)
        {
            var icon = await App.SelectIconAsync(SelectCommandEnum.Return);
            if (icon != null)
                StaticSettings.DefaultTkIcon = icon.IconName;
        }


        private void RtptNoIconToggled(object sender, ToggledEventArgs e)
        {
           
        }

        private void TkptNoIconToggled(object sender, ToggledEventArgs e)
        {

        }

        /// <summary>
        /// TryParse uses the current culture, so "1,5" parses in some locales and not others; on
        /// failure markersDistance stays 0.
        /// </summary>
        private void TxtDistanceUnfocussed(object sender, EventArgs e)
        {
            double markersDistance = 0;
            if (double.TryParse(((Entry)sender).Text, out markersDistance))
            {
                // Only a parsed number is stored; blank or unreadable text leaves the setting
                // unchanged.
                StaticSettings.MarkersDistance = markersDistance;
            }
            else
            {
               
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
         



            // Any property change refills all five pickers.
            UpdateUI();
        }

        private void FillIconStylePicker(Picker picker)
        {
            // ToList copies the names, so the picker holds a snapshot; styles added to WpStylesObs
            // later appear only after the next UpdateUI.
            picker.ItemsSource = MelvatraStyleManager.WpStylesObs.Select(style => style.Name).ToList();
        }

        private void FillLineStylePicker(Picker picker)
        {
            picker.ItemsSource = MelvatraStyleManager.LineStylesObs.Select(style => style.Name).ToList();
        }

        private void UpdateUI()
        {
            // The waypoint, route point and track point icon pickers share the waypoint style
            // list; the two line pickers share the line style list.
            FillIconStylePicker(wpStylePicker);
            FillIconStylePicker(rtptPicker);
            FillLineStylePicker(rtptLinePicker);
            FillIconStylePicker(tkptPicker);
            FillLineStylePicker(tkptLinePicker);
        }


        private void wpStylePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, index -1, fails the string match and leaves the stored default
            // unchanged.
            if (wpStylePicker.SelectedItem is string name)
                StaticSettings.DefaultWpIconStyle = name;
        }

       

        private void rtptPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rtptPicker.SelectedItem is string name)
                StaticSettings.DefaultRtPtIconStyle = name;
        }

        private void rtptLinePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rtptLinePicker.SelectedItem is string name)
                StaticSettings.DefaultRtLineStyle = name;
        }

        private void tkptPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tkptPicker.SelectedItem is string name)
                StaticSettings.DefaultTkIconStyle = name;
        }

        private void tkptLinePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tkptLinePicker.SelectedItem is string name)
                StaticSettings.DefaultTkLineStyle = name;
        }
    }
}
