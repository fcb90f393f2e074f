using System.Threading.Tasks;
using OMN3.UI;
using OMN3.ViewModels;
using Xamarin.Forms;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The settings window: the settings panel, whose picker opens each settings page over it.
    /// </summary>
    public class SettingsWindow : CoreWindows
    {
        public Task Init()
        {
            Page = Page ?? new NavigationPage(new SettingsPanel { BindingContext = new SettingsPanelViewModel() }) { Title = "Settings" };
            return Task.CompletedTask;
        }
    }
}
