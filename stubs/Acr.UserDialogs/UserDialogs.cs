// Stand-in for Acr.UserDialogs: the dialogs are put through Xamarin.Forms' own alerts and prompts of
// the application's main page, on the main thread.
using System.IO;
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

        /// <summary>
        /// Asks for a folder, starting at path; a relative answer is taken under root. Gives an empty
        /// string when the person cancels.
        /// </summary>
        public async Task<string> FilePickerAsync(string path, string root)
        {
            var answer = await Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayPromptAsync("Choose folder", "Folder (relative to " + root + ")",
                    initialValue: path));
            return string.IsNullOrEmpty(answer) ? string.Empty : Path.Combine(root ?? string.Empty, answer);
        }
    }
}
