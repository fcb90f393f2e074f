/*
 * Lists the settings categories by their SettingsType names and builds a fresh page for whichever
 * category is selected. The shared SettingsViewModel is taken from App.SharedApp once, when the
 * panel is created. SelectedSetting is set from outside before CreateSelectedPage is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    /// <summary>
    /// Backs the settings panel: the settings categories, each opening its page, over the app's
    /// settings.
    /// </summary>
    public class SettingsPanelViewModel : BaseViewModel
    {
        private SettingsType selectedSetting;
        private List<string> settings;
        private readonly SettingsViewModel settingsVM;

        public SettingsPanelViewModel()
        {
            settingsVM = App.SharedApp.SettingsVM;
            // Enum.GetNames returns the names ordered by value, so Skip(1) leaves out the
            // lowest-valued name. The list holds names only; picking one does not set
            // SelectedSetting.
            settings = Enum.GetNames(typeof(SettingsType)).Skip(1).ToList();
        }

        public SettingsType SelectedSetting {
            get => selectedSetting;
            set => selectedSetting = value;
        }

        public List<string> Settings {
            get => settings;
            set => settings = value;
        }

        public SettingsViewModel SettingsVM => settingsVM;

        /// <summary>
        /// A new page of the chosen category; null for None.
        /// </summary>
        public Page CreateSelectedPage()
        {
            // Each call builds a new page instance. A category with no case here, such as the
            // default value, yields null, so callers must check for null before showing the page.
            switch (selectedSetting)
            {
                case SettingsType.Units:
                    return new UI.UnitSetting();
                case SettingsType.Map:
                    return new UI.MapSettings();
                case SettingsType.Editing:
                    return new UI.EditingSettings();
                case SettingsType.WaypointInfo:
                    return new UI.WaypointInfoSettings();
                case SettingsType.GPSMarker:
                    return new UI.GPSMarker();
                case SettingsType.Data:
                    return new UI.DataSettings();
                case SettingsType.EstimatedTime:
                    return new UI.EstimatedTime();
                case SettingsType.Reset:
                    return new UI.Reset();
                case SettingsType.Account:
                    return new UI.Subscription();
                default:
                    return null;
            }
        }
    }
}
