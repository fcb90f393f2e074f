/*
 * Edits the map's highlight colours and editing options, all held in StaticSettings. The
 * constructor copies the stored SkiaSharp colours into the four swatches and the stored flags into
 * the check boxes. Tapping a swatch does three things: it records which colour is being picked in
 * ViewUtils.colorLaunch, raises ViewUtils.IsColorPickerLaunch, and opens the shared picker with
 * its own ColorFor value. The matching *ColorSelected handler then writes the picked symbol's
 * colour back to StaticSettings. Each check box handler stores its box's value and then reports
 * the new state to App Center Analytics under App.UIInteraction.
 */
using System;
using System.Collections.Generic;
using ALVATIA.Map;
using OMN3.Util;
using OMN3.Utils;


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
            // InitializeComponent must run first, because it creates the swatches and check boxes
            // that the lines below fill.
            InitializeComponent();

            // The swatches are read from the SK colour properties, while the selection handlers
            // write the Color properties of the same settings.
            SelectedColor.Color = ToColor(StaticSettings.SelectedSKColor);
            PrimaryHover.Color = ToColor(StaticSettings.PrimaryHoverSKColor);
            Secondary.Color = ToColor(StaticSettings.SecondaryHoverSKColor);
            EditColor.Color = ToColor(StaticSettings.EditSKColor);
            // Where the XAML wires CheckedChanged, setting IsChecked to a value other than the
            // box's current state fires that handler. The handler then stores the same value back
            // and sends an analytics event.
            ChkGrabHandleEditing.IsChecked = StaticSettings.GrabHandleEditOnly;
            ChkEditColor.IsChecked = StaticSettings.EditUse;
            ChkSecondaryHoverColor.IsChecked = StaticSettings.SecondaryHoverUse;
            ChkPrimaryHoverColor.IsChecked = StaticSettings.PrimaryHoverUse;
            ChkGrabHandles.IsChecked = StaticSettings.GrabHandle;
            ChkProtectedMode.IsChecked = StaticSettings.ProtectedEdit;
        }

        /// <summary>
        /// SKColor channels are bytes, so the (int, int, int, int) overload of FromRgba is chosen
        /// and each channel is scaled from 0–255 to 0–1. For example, SKColor(255, 0, 255, 128)
        /// becomes R 1, G 0, B 1, A about 0.502.
        /// </summary>
        private static Color ToColor(SkiaSharp.SKColor aColor)
        {
            return Color.FromRgba(aColor.Red, aColor.Green, aColor.Blue, aColor.Alpha);
        }

        void OnSelectedColorTapped(object sender, EventArgs e)
        {
            // The tag and the ColorFor value differ for each swatch: Selected/Foreground,
            // Primary/Background, Secondary/Border, Edit/PolygonFill.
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

        /// <summary>
        /// Only the stored setting changes here; the swatch keeps the colour it showed when the
        /// page was built.
        /// </summary>
        void SelectedColorSelected(object sender, ColorEventArgs e)
        {

            Symbol symbol = e.FromColor;
            // Each colour choice is stored immediately, so a cancelled page keeps changes already
            // made.
            StaticSettings.SelectedColor = symbol.ToColor();
        }

        void PrimaryColorSelected(object sender, ColorEventArgs e)
        {

            Symbol symbol = e.FromColor;

            StaticSettings.PrimaryHoverColor = symbol.ToColor();
        }

        void SecondaryColorSelected(object sender, ColorEventArgs e)
        {
            Symbol symbol = e.FromColor;
            StaticSettings.SecondaryHoverColor = symbol.ToColor();
        }

        void EditColorSelected(object sender, ColorEventArgs e)
        {
            Symbol symbol = e.FromColor;

            StaticSettings.EditColor = symbol.ToColor();
        }

        /// <summary>
        /// Reset sets the page swatches and the stored values to magenta.
        /// </summary>
        void BtnReset_Clicked(object sender, EventArgs e)
        {
            SelectedColor.Color = Color.Magenta;
            PrimaryHover.Color = Color.Magenta;
            Secondary.Color = Color.Magenta;
            EditColor.Color = Color.Magenta;

            StaticSettings.SelectedColor = Color.Magenta;
            StaticSettings.PrimaryHoverColor = Color.Magenta;
            StaticSettings.SecondaryHoverColor = Color.Magenta;
            StaticSettings.EditColor = Color.Magenta;
        }
        #endregion Public Methods
        /// <summary>
        /// The handler reads IsChecked rather than e.Value; inside CheckedChanged the two hold the
        /// same state.
        /// </summary>
        void ChkGrabHandleEditing_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Set settings value
            StaticSettings.GrabHandleEditOnly = ChkGrabHandleEditing.IsChecked;
            // The setting is stored before the analytics call, so an analytics failure cannot lose
            // it.
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Grab handles setting" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            // e.Value.ToString() sends "True" or "False" as the event value.
            Analytics.TrackEvent(App.UIInteraction, eventProperties);

        }

        /// <summary>
        /// The stored flag comes from this page's own box, so one page instance decides the value
        /// until another writes it.
        /// </summary>
        void ChkEditColor_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            StaticSettings.EditUse = ChkEditColor.IsChecked;
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Use Editing Color" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkSecondaryHoverColor_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            StaticSettings.SecondaryHoverUse = ChkSecondaryHoverColor.IsChecked;
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Secondary hover color" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkPrimaryHoverColor_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            StaticSettings.PrimaryHoverUse = ChkPrimaryHoverColor.IsChecked;
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Primary hover color" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        /// <summary>
        /// Same pattern as the other boxes: the value is stored first and the change is logged
        /// under its own label.
        /// </summary>
        void ChkGrabHandles_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Save grab handles setting
            StaticSettings.GrabHandle = ChkGrabHandles.IsChecked;
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Grab handles" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }

        void ChkProtectedMode_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Save handles setting
            StaticSettings.ProtectedEdit = ChkProtectedMode.IsChecked;
            var eventProperties = new Dictionary<string, string> { { Analytics.PropertyNames.Label, "Protected mode" },
                { Analytics.PropertyNames.Value, e.Value.ToString()} };
            Analytics.TrackEvent(App.UIInteraction, eventProperties);
        }
    }
}
