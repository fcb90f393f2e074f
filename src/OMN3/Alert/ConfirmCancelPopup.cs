using Syncfusion.XForms.PopupLayout;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace OMN3.Alert
{
    class ConfirmCancelPopup : SfPopupLayout
    {
        readonly TaskCompletionSource<bool?> _TaskCompletionSource;
        /// <summary>
        /// The bool? result type allows a third outcome, null, besides true and false.
        /// </summary>
        public ConfirmCancelPopup(string title, string message, TaskCompletionSource<bool?> tcs)
            : base()
        {
            _TaskCompletionSource = tcs;
            PopupView.HeaderTitle = title;
            PopupView.AppearanceMode = AppearanceMode.TwoButton;
            PopupView.AcceptButtonText = "Yes";
            PopupView.DeclineButtonText = "No";
            PopupView.AcceptCommand = new Command(AcceptClicked);
            PopupView.DeclineCommand = new Command(DeclineClicked);
            PopupView.ContentTemplate = new DataTemplate(() => new Label { Text = message, Margin = 10 });
            Closed += ConfirmCancelPopup_Closed;
        }
        /// <summary>
        /// Handles the popup's Closed event: closed without Yes or No is a cancel.
        /// </summary>
        private void ConfirmCancelPopup_Closed(object sender, EventArgs e)
        {
            _TaskCompletionSource.TrySetResult(null);
        }
        private void AcceptClicked()
        {
            _TaskCompletionSource.TrySetResult(true);
        }

        private void DeclineClicked()
        {
            _TaskCompletionSource.TrySetResult(false);
        }
    }
}
