using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    class InputPasswordPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<string> _TaskCompletionSource;
        /// <summary>
        /// Same signature as InputAlertPopup; result arrives as a string through tcs.
        /// </summary>
        public InputPasswordPopup(string title, string message, string initialText, TaskCompletionSource<string> tcs, bool showCancel = false)
            : base()
        {
        }
        private void AcceptClicked() {
        }
        private void DeclineClicked() {
        }
    }
}
