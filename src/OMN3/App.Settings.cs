using System.Threading.Tasks;
using OMN3.CoreWindows;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// Opens the settings window, the one the program keeps.
        /// </summary>
        public static async Task ShowSettingsAsync()
        {
            var window = Resolve<SettingsWindow>();
            await window.Init();
            window.Show();
        }
    }
}
