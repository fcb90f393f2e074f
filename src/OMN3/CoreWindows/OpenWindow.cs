/*
 * Builds the GPX manager's GM page in Init and shows the window; ShowGpxManagerAsync awaits Init
 * before Show so a page exists.
 */
using System.Threading.Tasks;
using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The GPX manager's window, showing the GM page.
    /// </summary>
    public class OpenWindow : CoreWindows, IOpenWindow
    {
        public const string MESSAGE_SELECTED_CHANGED = "SelectedChanged";

        public Task Init()
        {
            // Built only once, so later calls keep the same page.
            Page = Page ?? new GM();
            return Task.CompletedTask;
        }

        Task IOpenWindow.Show()
        {
            Show();
            return Task.CompletedTask;
        }
    }
}
