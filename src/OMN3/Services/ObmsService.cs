using System.Threading.Tasks;
using Xamarin.Essentials;

namespace OMN3.Services
{
    /// <summary>
    /// The subscription service's site.
    /// </summary>
    public static class ObmsService
    {
        /// <summary>
        /// Opens the site where the user manages subscriptions, at the address the
        /// SubscriptionsUrl setting holds.
        /// </summary>
        public static async Task ShowManagementSite()
        {
            var url = Preferences.Get(Const.Settings.SubscriptionsUrl, "");
            if (string.IsNullOrEmpty(url))
            {
                await App.AlertAsync("No subscription site is set.");
                return;
            }

            await Launcher.OpenAsync(url);
        }
    }
}
