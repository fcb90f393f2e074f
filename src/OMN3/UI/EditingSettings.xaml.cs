using System;
using System.Collections.Generic;
using ALVATIA.Map;
using OMN2.View;
using OMN3.Utilities;


using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;

namespace OMN3.UI
{
    public partial class EditingSettings : ContentPage
    {
        #region Public Methods

        public EditingSettings()
        {
            InitializeComponent();
        }

        void OnSelectedColorTapped(object sender, EventArgs e)
        {
            // colorLaunch names the setting being edited, and ColorFor tells each picker target
            // apart.
            ViewUtils.colorLaunch = "Selected";
            ViewUtils.IsColorPickerLaunch = true;
            startColorpicker.OpenColorPicker(ColorFor.Foreground);
        }

        void OnPrimaryColorTapped(object sender, EventArgs e)
        {
            ViewUtils.colorLaunch = "Primary";
            ViewUtils.IsColorPickerLaunch = true;
            startColorpicker.OpenColorPicker(ColorFor.Background);
        }

        void OnSecondaryColorTapped(object sender, EventArgs e)
        {
            ViewUtils.colorLaunch = "Secondary";
            ViewUtils.IsColorPickerLaunch = true;
            startColorpicker.OpenColorPicker(ColorFor.Border);
        }

        void OnEditColorTapped(object sender, EventArgs e)
        {
            ViewUtils.colorLaunch = "Edit";
            ViewUtils.IsColorPickerLaunch = true;
            startColorpicker.OpenColorPicker(ColorFor.PolygonFill);
        }

        void SelectedColorSelected(object sender, ColorEventArgs e)
        {

            Main main = ViewUtils.main;
            Symbol symbol = e.FromColor;
            // Each colour choice is saved immediately, so a cancelled page keeps changes already
            // made.
            main.SelectedColor = symbol;
            ViewUtils.main.SaveEditingSetting();
        }

        void PrimaryColorSelected(object sender, ColorEventArgs e)
        {

            Main main = ViewUtils.main;
            Symbol symbol = e.FromColor;

            main.PrimaryHoverColor = symbol;
            ViewUtils.main.SaveEditingSetting();
        }

        void SecondaryColorSelected(object sender, ColorEventArgs e)
        {
            Main main = ViewUtils.main;
            Symbol symbol = e.FromColor;
            main.SecondaryHoverColor = symbol;
            ViewUtils.main.SaveEditingSetting();
        }

        void EditColorSelected(object sender, ColorEventArgs e)
        {
            Main main = ViewUtils.main;
            Symbol symbol = e.FromColor;

            main.EditColor = symbol;
            ViewUtils.main.SaveEditingSetting();
        }

        /// <summary>
        /// Reset sets the page swatches and the stored values to magenta but does not call
        /// SaveEditingSetting, so the reset is not persisted until another change saves.
        /// </summary>
        void BtnReset_Clicked(object sender, EventArgs e)
        {
            SelectedColor.Color = Color.Magenta;
            PrimaryHover.Color = Color.Magenta;
            Secondary.Color = Color.Magenta;
            EditColor.Color = Color.Magenta;

            ViewUtils.main.SelectedColor = System.Drawing.Color.Magenta;
            ViewUtils.main.PrimaryHoverColor = System.Drawing.Color.Magenta;
            ViewUtils.main.SecondaryHoverColor = System.Drawing.Color.Magenta;
            ViewUtils.main.EditColor = System.Drawing.Color.Magenta;
        }
        #endregion Public Methods
        void ChkGrabHandleEditing_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Set settings value
            ViewUtils.main.GrabHandleEditing = ChkGrabHandleEditing.IsChecked;
            // The setting is saved before the analytics call, so an analytics failure cannot lose
            // it.
            ViewUtils.main.SaveEditingSetting();
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Grab handles setting" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);

        }

        void ChkEditColor_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            ViewUtils.main.UseEditingColor = ChkEditColor.IsChecked;
            ViewUtils.main.SaveEditingSetting();
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Use Editing Color" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkSecondaryHoverColor_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            ViewUtils.main.UseSecondaryColor = ChkSecondaryHoverColor.IsChecked;
            ViewUtils.main.SaveEditingSetting();
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Secondary hover color" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkPrimaryHoverColor_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            ViewUtils.main.UsePrimaryColor = ChkPrimaryHoverColor.IsChecked;
            ViewUtils.main.SaveEditingSetting();
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Primary hover color" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkGrabHandles_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Save grab handles setting
            ViewUtils.main.VertexGrabHandles = ChkGrabHandles.IsChecked;
            ViewUtils.main.SaveEditingSetting();
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Grab handles" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkProtectedMode_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Save handles setting
            ViewUtils.main.UsingProtectedMode = ChkProtectedMode.IsChecked;
            ViewUtils.main.SaveEditingSetting();
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Protected mode" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }
    }
}
