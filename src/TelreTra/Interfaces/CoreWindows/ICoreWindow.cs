/*
 * Contract for a window that shows, closes, refreshes and saves asynchronously; its closing
 * handler receives CancelEventArgs, so setting Cancel can stop the close.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace TelreTra.Interfaces.CoreWindows
{
    public interface ICoreWindow
    {
        void Show();

        void Close();

        void Refresh();

        void Window_Closing(object sender, CancelEventArgs e);

        Task Save();
    }
}
