using System.Threading.Tasks;
using OMN3.Utils;
using OMN3.ViewModels;
using TelreTra.Interfaces;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Essentials;
using Settings = OMN3.Const.Settings;

namespace OMN3
{
    public partial class App
    {
        private static CoreWindows.CoreWindows _syncWindow;

        /// <summary>
        /// At start: the autosave runs, and with someone signed in the user's data is synced; else,
        /// when there is a sign-in service, the sign-in window opens.
        /// </summary>
        public static async Task StartAccountAsync()
        {
            DeviceEventManager.SwitchPage += OnSwitchPage;
            StaticDataNew.AutoSaveTimer.Start();
            if (await Resolve<IDatabaseService>().MobileUserIsLoggedInAsync())
                await SignedInAsync();
            else if (Preferences.Get(Settings.AccountsFolder, "") != "")
                DeviceEventManager.RaiseSwitchPageEvent(SharedApp, "Login");
        }

        /// <summary>
        /// Goes to the page the sign-in asks for: the sign-in window, or back to the main page,
        /// where the user's data is synced when someone has signed in.
        /// </summary>
        private static async void OnSwitchPage(object sender, string page)
        {
            var window = Resolve<ILoginWindow>();
            if (page == "Login")
            {
                await window.Show();
                return;
            }
            window.Close();
            if (page == "LoginToMainReload")
                await SignedInAsync();
        }

        private static Task SignedInAsync()
        {
            StaticDataNew.LoggedIn = true;
            return StartupHelper.StartupSync(Resolve<IDatabaseService>(), new DatabaseStatus(), false);
        }

        /// <summary>
        /// The window of the sync's progress, which holds the busy indicator.
        /// </summary>
        private void ShowSyncWindow()
        {
            if (_syncWindow == null)
            {
                var page = new UI.Sync();
                page.Indicator.Content = grSync;
                _syncWindow = new CoreWindows.CoreWindows { Page = page };
            }
            _syncWindow.Show();
        }
    }
}
