using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace OMN3.Alert
{
    /// <summary>
    /// Busy indicator: a running activity indicator with neither header nor buttons.
    /// </summary>
    public class ActivityIndicatorPopup : SfPopupLayout
    {
        public ActivityIndicatorPopup()
            : base()
        {
            PopupView.ShowHeader = false;
            PopupView.ShowFooter = false;
            PopupView.ContentTemplate = new DataTemplate(() => new ActivityIndicator { IsRunning = true });
        }
    }
}
