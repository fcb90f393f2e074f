using OMN3.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaypointInfoSettings : ContentPage
    {
        public WaypointInfoSettings()
        {
            InitializeComponent();
        }
        // Waypoints
        void Handle_OnChanged(object sender, ToggledEventArgs e)
        {
            // Get Sender
            var temp = (Switch)sender;
            // The toggle is written straight to the shared view instance, then saved as an overlay
            // setting.
            ViewUtils.main.viewMain.inst.DisplayWaypointInfoWindow = temp.IsToggled;
            ViewUtils.main.SaveOverlaySetting();
        }
    }

}
