using System.Collections.Generic;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Backs the settings panel. SettingsVM is read-only and is never assigned in this class.
    /// </summary>
    public class SettingsPanelViewModel : BaseViewModel
    {
        private SettingsType selectedSetting;
        private List<string> settings;
        private readonly SettingsViewModel settingsVM;

        public SettingsPanelViewModel()
        {
        }

        public SettingsType SelectedSetting {
            set => selectedSetting = value;
        }

        /// <summary>
        /// This stores the caller's list reference as it is, without copying it.
        /// </summary>
        public List<string> Settings {
            set => settings = value;
        }

        public SettingsViewModel SettingsVM => settingsVM;
    }
}
