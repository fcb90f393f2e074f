using System.Linq;
using OMN3.UI;
using OMN3.ViewModels;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The window of the waypoints: their list, a waypoint's details, and the editor of the
    /// selected one, one over the other.
    /// </summary>
    internal class EditWaypointWindow : CoreWindows, IEditWaypointWindow
    {
        public EditWaypointWindow()
        {
            Page = new NavigationPage(new Waypoints(App.Resolve<DEViewModel>())) { Title = "Waypoints" };
        }

        /// <summary>
        /// While a waypoint is selected, the window opens at its editor.
        /// </summary>
        void IEditWaypointWindow.Show()
        {
            Show();
            var viewModel = App.SharedApp.EditWaypointVM;
            if (viewModel.Enabled && !(Page.Navigation.NavigationStack.LastOrDefault() is EditWaypoint))
                Page.Navigation.PushAsync(new EditWaypoint { BindingContext = viewModel });
        }
    }
}
