/*
 * Declares a Syncfusion popup with a string TaskCompletionSource field and an initialText
 * parameter. The constructor only calls the base constructor, and both handlers have empty bodies.
 */
using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    class InputAlertPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<string> _TaskCompletionSource;
        public InputAlertPopup(string title, string message, string initialText, TaskCompletionSource<string> tcs, bool showCancel = false)
            : base()
        {
        }
        private void AcceptClicked() {
        }
        private void DeclineClicked() {
        }
    }
}
