/*
 * Lets the user choose the waypoint text and background colours. Each cell raises
 * ViewUtils.IsColorPickerLaunch and opens the shared picker for Foreground or Background. The
 * selected handler logs the colour as hex, stores the Symbol in ViewUtils, and pushes the colour
 * into the SMViewModel binding context. That cast throws if the page's BindingContext is of
 * another type. Cancel pops the page without undoing colours already stored.
 */
using System;
using System.Collections.Generic;
using ALVATIA.Map;
using OMN3.Utils;
using OMN3.ViewModels;


using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaypointStyle : ContentPage
    {
        #region Public Methods

        public WaypointStyle()
        {
            // No binding context is set here, so the SMViewModel used by the colour handlers must
            // come from the XAML or from the code that creates the page.
            InitializeComponent();
        }

        private void ColorCellTapped(object sender, EventArgs e)
        {
            ViewUtils.IsColorPickerLaunch = true;
            startColorpicker.OpenColorPicker(ColorFor.Foreground);
        }

        private void BackgroundColorCellTapped(object sender, EventArgs e)
        {
            ViewUtils.IsColorPickerLaunch = true;
            startColorpicker.OpenColorPicker(ColorFor.Background);
            
        }


        private void ColorSelected(object sender, ColorEventArgs e)
        {




            Symbol lsymbol = e.FromColor;

            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Waypoint Style Event color chosen" },
                    { Analytics.PropertyNames.Value, lsymbol.ToColor().ToHex() }
                };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
            // The Symbol is stored before the view model is updated, so the shared drawing colour
            // changes even if the cast below throws.
            ViewUtils.DrawingSymbolColor = lsymbol;
            ((SMViewModel)BindingContext).TextColor = lsymbol.ToColor();

        }

        private void BackgroundColorSelected(object sender, ColorEventArgs e)
        {
            Symbol lsymbol = e.FromColor;

            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Waypoint Style Event background colo selected" },
                    { Analytics.PropertyNames.Value, lsymbol.ToColor().ToHex() }
                };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);

            // This is the same order as in ColorSelected, applied to the background.
            ViewUtils.DrawingSymbolBackgroundColor = lsymbol;
            ((SMViewModel)BindingContext).BackgroundColor = lsymbol.ToColor();

        }




        public void OnCancel(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the handler returns before the page has left.
            Navigation.PopAsync();
        }



        private void StylePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Waypoint Style Event Picker Used"},
                { Analytics.PropertyNames.Value, ((Picker) sender).SelectedIndex.ToString()}};

            // Only the style index is logged; this handler stores nothing.
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        #endregion Public Methods
    }
}
