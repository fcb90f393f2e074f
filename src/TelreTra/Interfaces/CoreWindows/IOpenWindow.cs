/*
 * Contract for a window with awaitable Init and Show, plus close, refresh and a cancellable
 * closing handler.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace TelreTra.Interfaces.CoreWindows
{
  public interface IOpenWindow
  {
    Task Init();

    Task Show();

    void Close();

    void Refresh();

    void Window_Closing(object sender, CancelEventArgs e);
  }
}
