// Stand-in for Acr.UserDialogs: the alerts are put through Xamarin.Forms' own alert of the
// application's main page, on the main thread.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public Task AlertAsync(string title, string message, string okText)
        {
            return Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayAlert(title, message, okText));
        }
    }
}
