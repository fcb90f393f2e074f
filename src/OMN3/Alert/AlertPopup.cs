/*
 * Shows a one-button Syncfusion popup with a title and a message, and completes the caller's
 * TaskCompletionSource with true when OK is pressed. The caller awaits that task.
 */
using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class AlertPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<object> _TaskCompletionSource;
        public AlertPopup(string title, string message, TaskCompletionSource<object> tcs, int fontSize = 0)
            : base()
        {
            _TaskCompletionSource = tcs;
            PopupView.HeaderTitle = title;
            PopupView.AppearanceMode = AppearanceMode.OneButton;
            PopupView.AcceptButtonText = "OK";
            PopupView.AcceptCommand = new Command(AcceptClicked);
            PopupView.ContentTemplate = new DataTemplate(() =>
            {
                var label = new Label { Text = message, Margin = 10 };
                // A fontSize of zero or less keeps the label's default size.
                if (fontSize > 0)
                    label.FontSize = fontSize;
                return label;
            });
        }
        private void AcceptClicked()
        {
            // TrySetResult leaves an already completed task as it is, so a repeated press does not
            // throw.
            _TaskCompletionSource.TrySetResult(true);
        }
    }
}
