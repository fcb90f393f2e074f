/*
 * Declares a Syncfusion popup layout that adds nothing to its base class.
 */
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    public class ActivityIndicatorPopup : SfPopupLayout
    {
        public ActivityIndicatorPopup()
            : base()
        {
        }
    }
}
