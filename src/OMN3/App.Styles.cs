using System.Threading.Tasks;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// Opens the waypoint style manager's window.
        /// </summary>
        public static Task ShowWpStyleManagerAsync() => Resolve<ISMWpWindow>().Show();

        /// <summary>
        /// Opens the line style manager's window.
        /// </summary>
        public static Task ShowLineStyleManagerAsync() => Resolve<ISMLineWindow>().Show();
    }
}
