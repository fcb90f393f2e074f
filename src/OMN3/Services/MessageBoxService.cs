using OMN3.Alert;
using TelreTra;
using TelreTra.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace OMN3.Services
{
    /// <summary>
    /// Dialog helpers that marshal to the UI thread. Most complete their task as soon as the dialog
    /// is shown, not when the user answers it.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public MessageBoxService()
        {

        }

        public Task<object> Show(string text, string caption)
        {
            // Assigns the culture to itself, presumably so the resource lookup below uses the
            // current culture.
            LocalizationResourceManager.Instance.CultureInfo = LocalizationResourceManager.Instance.CultureInfo;
            var taskSource = new TaskCompletionSource<object>();

            Device.BeginInvokeOnMainThread(() =>
            {
                var lText = LocalizationResourceManager.Instance[text];
                var lCaption = LocalizationResourceManager.Instance[caption];

                App.Current.MainPage.DisplayAlert(lCaption, lText, "OK");
                // Completes without waiting for the alert, so awaiting Show does not wait for the
                // user to dismiss it.
                taskSource.SetResult(true);
            });

            return taskSource.Task;
        }

        public Task<object> ShowCheckBox(string title, string description, string unchecked_text, string accept_text, string cancel_text, Action unchecked_action = null, Action accept_action = null, Action cancel_action = null)
        {
            var taskSource = new TaskCompletionSource<object>();

            var alertPage = new CheckBoxPopup(title, description, unchecked_text, accept_text, cancel_text, unchecked_action, accept_action, cancel_action);
            Device.BeginInvokeOnMainThread(() =>
            {
                _ = Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(alertPage);
            });

            // This task is never completed, so awaiting it never returns; answers arrive only
            // through the actions passed in.
            return taskSource.Task;
        }

        public Task<bool> ShowOKCancel(string message, string title)
        {
            var taskSource = new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(() =>
            {
                var currentPage = App.Current.MainPage;
                // The answer is discarded and the task always yields true, whichever button is
                // pressed.
                _ = currentPage.DisplayAlert(title, message, "Cancel", "OK");
                taskSource.SetResult(true);
            });

            return taskSource.Task;
        }

        public Task<bool?> ShowYesNoCancel(string message, string title)
        {
            var taskSource = new TaskCompletionSource<bool?>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var currentPage = App.Current.MainPage;
                // Null is never produced; the result is true for Yes and false for No.
                taskSource.SetResult(await currentPage.DisplayAlert(title, message, "Yes", "No"));
            });

            return taskSource.Task;
        }

        public Task<string> ShowInput(string initialText, string text, string caption)
        {
            var taskSource = new TaskCompletionSource<string>();

            // Root page can't be captured here, as the alert will not display
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = (await App.Current.MainPage.DisplayPromptAsync(caption, text, initialValue: initialText));
                taskSource.SetResult(result);
            });

            return taskSource.Task;
        }

        public string ShowInput(string title, string text)
        {
            // Root page can't be captured here, as the alert will not display
            var result = App.Current.MainPage.DisplayPromptAsync(title, text).ConfigureAwait(true).GetAwaiter().GetResult();
            return result is null ? "" : result;
        }
    }
}
