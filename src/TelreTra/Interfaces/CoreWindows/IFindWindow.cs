/*
 * Contract for a window that is shown, closed and refreshed synchronously, with a cancellable
 * closing handler.
 */
using System.ComponentModel;

namespace TelreTra.Interfaces.CoreWindows
{
  public interface IFindWindow
  {
    void Show();

    void Close();

    void Refresh();

    void Window_Closing(object sender, CancelEventArgs e);
   }
}
