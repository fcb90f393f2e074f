/*
 * Has the same members as ICoreWindow, so a single class can implement both contracts.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace TelreTra.Interfaces.CoreWindows
{
    public interface ICoreWindowsService
    {
        void Show();

        void Close();

        void Refresh();

        void Window_Closing(object sender, CancelEventArgs e);

        Task Save();
    }
}
