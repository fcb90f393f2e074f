using TelreTra.Interfaces.CoreWindows;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// Opens the GPX editor's window, the one the program keeps.
        /// </summary>
        public static void ShowGpxEditor()
        {
            Resolve<IDEWindow>().Show();
        }

        /// <summary>
        /// Opens the window that lists the waypoints and edits the selected one.
        /// </summary>
        internal static void ShowEditWaypoint()
        {
            Resolve<IEditWaypointWindow>().Show();
        }

        /// <summary>
        /// Opens the window with the information of the item selected in the editor.
        /// </summary>
        public static void ShowInfo()
        {
            Resolve<IInfoWindow>().Show();
        }
    }
}
