/*
 * Declares a Syncfusion popup with a bool TaskCompletionSource field and a showCancel parameter.
 * The constructor only calls the base constructor, and both handlers have empty bodies.
 */
using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class ConfirmationAlertPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<bool> _TaskCompletionSource;
        public ConfirmationAlertPopup(string title, string message, TaskCompletionSource<bool> tcs, bool showCancel = false)
            : base(){}
        private void AcceptClicked() {
        }
        private void DeclineClicked() {
        }

    }
}
