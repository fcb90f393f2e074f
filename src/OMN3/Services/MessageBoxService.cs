using ALVATIA.Map;
using AppKit;
using OMN3.Alert;
using TelreTra.Interfaces;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace OMN3.Services
{
    /// <summary>
    /// Dialog helpers that marshal to the UI thread; each task completes with the user's answer.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public MessageBoxService()
        {

        }

        /// <summary>
        /// The message and title are resource keys when the resources hold them, else the text itself.
        /// An alert has no font of its own, so the font size is left to the platform.
        /// </summary>
        public Task Show(string message, string title, int fontSize = 0)
        {
            // Assigns the culture to itself, presumably so the resource lookup below uses the
            // current culture.
            LocalizationResourceManager.Instance.CultureInfo = LocalizationResourceManager.Instance.CultureInfo;
            var taskSource = new TaskCompletionSource<object>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                var lText = LocalizationResourceManager.Instance[message];
                var lCaption = LocalizationResourceManager.Instance[title];

                await App.Current.MainPage.DisplayAlert(lCaption, lText, "OK");
                taskSource.SetResult(true);
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Shows the message with a check box; the result is whether the box was ticked.
        /// </summary>
        public Task<bool> ShowCheckbox(string message, string title)
        {
            var taskSource = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(() =>
            {
                new CheckBoxPopup(title, message, taskSource).Show();
            });

            return taskSource.Task;
        }

        public Task<bool> ShowQuestion(string message, string title)
        {
            var taskSource = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                var currentPage = App.Current.MainPage;
                taskSource.SetResult(await currentPage.DisplayAlert(title, message, "OK", "Cancel"));
            });

            return taskSource.Task;
        }

        /// <summary>
        /// True for Yes, false for No, null for Cancel.
        /// </summary>
        public Task<bool?> ShowQuestionCancel(string message, string title)
        {
            var taskSource = new TaskCompletionSource<bool?>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var currentPage = App.Current.MainPage;
                var answer = await currentPage.DisplayActionSheet(title + "\n" + message, "Cancel", null, "Yes", "No");
                taskSource.SetResult(answer == "Yes" ? true : answer == "No" ? false : (bool?)null);
            });

            return taskSource.Task;
        }

        public Task<string> ShowInput(string text, string caption, string initialText)
        {
            var taskSource = new TaskCompletionSource<string>();

            // Root page can't be captured here, as the alert will not display
            Device.BeginInvokeOnMainThread(async () =>
            {
                taskSource.SetResult(await App.Current.MainPage.DisplayPromptAsync(caption, text, initialValue: initialText));
            });

            return taskSource.Task;
        }

        public string ShowInput(string title, string text)
        {
            // Root page can't be captured here, as the alert will not display
            var result = App.Current.MainPage.DisplayPromptAsync(title, text).ConfigureAwait(true).GetAwaiter().GetResult();
            return result is null ? "" : result;
        }

        /// <summary>
        /// Asks for a password with its characters hidden; null when cancelled.
        /// </summary>
        public Task<string> ShowPassword(string text, string caption, string initialText)
        {
            var taskSource = new TaskCompletionSource<string>();

            Device.BeginInvokeOnMainThread(() =>
            {
                new InputPasswordPopup(caption, text, initialText, taskSource, true).Show();
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Asks where to save the GPX, offering its file name.
        /// </summary>
        public bool SaveFileDialog(out string aFileName, GPX aGpx)
        {
            var panel = NSSavePanel.SavePanel;
            panel.Title = "Save GPX";
            panel.AllowedFileTypes = new[] { "gpx" };
            panel.NameFieldStringValue = Path.GetFileName(aGpx?.FileName ?? (aGpx?.name + ".gpx"));
            aFileName = panel.RunModal() == 1 ? panel.Url?.Path : null;
            return !string.IsNullOrEmpty(aFileName);
        }

        public bool OpenFileDialog(out string aFileName)
        {
            var panel = NSOpenPanel.OpenPanel;
            panel.Title = "Open GPX";
            panel.CanChooseFiles = true;
            panel.CanChooseDirectories = false;
            panel.AllowsMultipleSelection = false;
            panel.AllowedFileTypes = new[] { "gpx" };
            aFileName = panel.RunModal() == 1 ? panel.Url?.Path : null;
            return !string.IsNullOrEmpty(aFileName);
        }
    }
}
