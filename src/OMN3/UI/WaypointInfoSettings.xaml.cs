using Xamarin.Essentials;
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
            SwitchInfoWindow.IsToggled = Waypoints.DisplayWaypointInfoWindow;
        }
        // Waypoints
        void Handle_OnChanged(object sender, ToggledEventArgs e)
        {
            // Get Sender
            var infoWindowSwitch = (Switch)sender;
            // The toggle is kept as the setting that says whether waypoints show their
            // information window.
            Preferences.Set(OMN3.Const.Settings.DisplayWaypointInfoWindow, infoWindowSwitch.IsToggled);
        }
    }

}
