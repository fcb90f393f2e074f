using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Essentials;
using Settings = OMN3.Const.Settings;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// The datum a new or imported GPX file is marked with: the one the settings name, WGS84
        /// until one is chosen.
        /// </summary>
        public static Task<string> RequestAc()
        {
            return Task.FromResult(Preferences.Get(Settings.GpxDatum, nameof(GPDatum.nWGS84)));
        }

        /// <summary>
        /// Opens the GPX manager's window, the one the program keeps.
        /// </summary>
        public static async Task ShowGpxManagerAsync()
        {
            var window = Resolve<IOpenWindow>();
            await window.Init();
            await window.Show();
        }
    }
}
