/*
 * Contract for a window opened through an awaitable ShowAsync, then closed, refreshed and given a
 * cancellable closing handler.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace TelreTra.Interfaces.CoreWindows
{
  public interface IMyMapsWindow
  {
    Task ShowAsync();

    void Close();

    void Refresh();

    void Window_Closing(object sender, CancelEventArgs e);
  }
}
