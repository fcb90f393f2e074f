using System.Threading.Tasks;

using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class CheckBoxPopup : SfPopupLayout
    {
        private readonly TaskCompletionSource<bool> _TaskCompletionSource;
        /// <summary>
        /// The caller awaits the bool result through the supplied completion source.
        /// </summary>
        public CheckBoxPopup(string title, string message, TaskCompletionSource<bool> tcs)
            : base()
        {
        }
        private void AcceptClicked()
        {
        }
    }
}
