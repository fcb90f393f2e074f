using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    class InputAlertPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<string> _TaskCompletionSource;
        private Entry _entry;
        /// <summary>
        /// Result arrives as a string through tcs; showCancel defaults to false.
        /// </summary>
        public InputAlertPopup(string title, string message, string initialText, TaskCompletionSource<string> tcs, bool showCancel = false)
            : base()
        {
            _TaskCompletionSource = tcs;
            PopupView.HeaderTitle = title;
            PopupView.AppearanceMode = showCancel ? AppearanceMode.TwoButton : AppearanceMode.OneButton;
            PopupView.AcceptButtonText = "OK";
            PopupView.DeclineButtonText = "Cancel";
            PopupView.AcceptCommand = new Command(AcceptClicked);
            PopupView.DeclineCommand = new Command(DeclineClicked);
            PopupView.ContentTemplate = new DataTemplate(() =>
            {
                _entry = new Entry { Text = initialText };
                return new StackLayout { Margin = 10, Children = { new Label { Text = message }, _entry } };
            });
        }
        private void AcceptClicked() {
            _TaskCompletionSource.TrySetResult(_entry?.Text);
        }
        /// <summary>
        /// Cancelling answers null.
        /// </summary>
        private void DeclineClicked() {
            _TaskCompletionSource.TrySetResult(null);
        }
    }
}
