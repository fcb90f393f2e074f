using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class ConfirmationAlertPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<bool> _TaskCompletionSource;
        /// <summary>
        /// The caller awaits a bool; showCancel defaults to false.
        /// </summary>
        public ConfirmationAlertPopup(string title, string message, TaskCompletionSource<bool> tcs, bool showCancel = false)
            : base()
        {
            _TaskCompletionSource = tcs;
            PopupView.HeaderTitle = title;
            PopupView.AppearanceMode = showCancel ? AppearanceMode.TwoButton : AppearanceMode.OneButton;
            PopupView.AcceptButtonText = "OK";
            PopupView.DeclineButtonText = "Cancel";
            PopupView.AcceptCommand = new Command(AcceptClicked);
            PopupView.DeclineCommand = new Command(DeclineClicked);
            PopupView.ContentTemplate = new DataTemplate(() => new Label { Text = message, Margin = 10 });
        }
        private void AcceptClicked() {
            _TaskCompletionSource.TrySetResult(true);
        }
        private void DeclineClicked() {
            _TaskCompletionSource.TrySetResult(false);
        }

    }
}
