using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class AlertPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<object> _TaskCompletionSource;
        /// <summary>
        /// A fontSize of 0 is the default when the caller passes none.
        /// </summary>
        public AlertPopup(string title, string message, TaskCompletionSource<object> tcs, int fontSize = 0)
            : base()
        {
        }
        private void AcceptClicked()
        {
        }
    }
}
