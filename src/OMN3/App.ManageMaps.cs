using System.IO;
using System.Net;
using System.Threading.Tasks;
using TelreTra.Interfaces.CoreWindows;
using TelreTra.Services;
using Xamarin.Essentials;
using Settings = OMN3.Const.Settings;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// The folder the map packages sent from another device are received in.
        /// </summary>
        public static string PackagesFolder => Path.Combine(appDir, "Packages");

        /// <summary>
        /// Opens the map manager's window, the one the program keeps.
        /// </summary>
        public static Task ShowManageMapsAsync()
        {
            return Resolve<IMyMapsWindow>().ShowAsync();
        }

        /// <summary>
        /// Receives map packages into the packages folder, on the address (every one of this
        /// machine's when none is set) and port the settings name; with no port set, or in Limited
        /// Mode, none are received.
        /// </summary>
        public static void StartSideLoad()
        {
            int port = Preferences.Get(Settings.SideLoadPort, 0);
            if (port == 0 || !ApplicationSettingsDir.AccessLevel(appDir))
                return;

            var address = Preferences.Get(Settings.SideLoadAddress, "");
            Directory.CreateDirectory(PackagesFolder);
            var sideLoad = Resolve<SideLoadService>();
            sideLoad.Init(address.Length == 0 ? IPAddress.Any : IPAddress.Parse(address), port, PackagesFolder);
            sideLoad.StartServer();
        }
    }
}
