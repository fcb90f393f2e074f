/*
 * Contract for a window with awaitable Show and Save, alongside synchronous close, refresh and a
 * cancellable closing handler.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace TelreTra.Interfaces.CoreWindows
{
  public interface ISMWpWindow
  {
    Task Show();

    void Close();

    void Refresh();

    void Window_Closing(object sender, CancelEventArgs e);

    Task Save();
  }
}
