/*
 * Shows a one-button popup with a check box beside a message, and completes the caller's
 * TaskCompletionSource with the box's state when OK is pressed. The check box is created only when
 * the content template runs, and the accept handler reads it from the shared field.
 */
using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class CheckBoxPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<bool> _TaskCompletionSource;
        private CheckBox _checkBox;
        public CheckBoxPopup(string title, string message, TaskCompletionSource<bool> tcs)
            : base()
        {
            _TaskCompletionSource = tcs;
            PopupView.HeaderTitle = title;
            PopupView.AppearanceMode = AppearanceMode.OneButton;
            PopupView.AcceptButtonText = "OK";
            PopupView.AcceptCommand = new Command(AcceptClicked);
            PopupView.ContentTemplate = new DataTemplate(() =>
            {
                _checkBox = new CheckBox();
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = 10,
                    Children = { _checkBox, new Label { Text = message, VerticalOptions = LayoutOptions.Center } }
                };
            });
        }
        private void AcceptClicked()
        {
            // If the template has not built the box yet, the null check makes the answer false.
            _TaskCompletionSource.TrySetResult(_checkBox?.IsChecked == true);
        }
    }
}
