using TelreTra.Interfaces.CoreWindows;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// Opens the find window, the one the program keeps.
        /// </summary>
        public static void ShowFindWindow()
        {
            Resolve<IFindWindow>().Show();
        }
    }
}
