/*
 * Offers a picker of settings that works like a menu and opens the page for the chosen setting,
 * plus a theme picker kept in step with the Theme of the settings view model.
 */
using System;
using System.Runtime.CompilerServices;
using OMN3.ThemeResources;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPanel : ContentPage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SettingsPanel()
        {
            InitializeComponent();
        }

        private SettingsPanelViewModel ViewModel => (SettingsPanelViewModel)BindingContext;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Each new binding context refreshes the theme picker from it.
            UpdateUI();
        }

        /// <summary>
        /// Shows the settings the panel holds as they are now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateUI()
        {
            // The Themes value is used directly as the index into the theme picker's entries.
            ThemePicker.SelectedIndex = (int)ViewModel.SettingsVM.Theme;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void PickerSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerSettings.SelectedIndex < 0)
                return;

            ViewModel.SelectedSetting = (SettingsType)Enum.Parse(typeof(SettingsType), ViewModel.Settings[PickerSettings.SelectedIndex]);
            // Resetting the picker lets the same entry be chosen again; the change this raises
            // returns at the check above.
            PickerSettings.SelectedIndex = -1;
            await Navigation.PopToRootAsync();
            await Navigation.PushAsync(ViewModel.CreateSelectedPage());
        }

        private void ThemePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writing the theme only when the index differs keeps UpdateUI's own assignment from
            // setting the theme a second time.
            if (ThemePicker.SelectedIndex >= 0 && ThemePicker.SelectedIndex != (int)ViewModel.SettingsVM.Theme)
                ViewModel.SettingsVM.Theme = (ThemeManager.Themes)ThemePicker.SelectedIndex;
        }
    }
}
