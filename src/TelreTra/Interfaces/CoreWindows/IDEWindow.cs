/*
 * Window contract that adds a separate column refresh to show, close, refresh and a cancellable
 * closing handler.
 */
using System.ComponentModel;

namespace TelreTra.Interfaces.CoreWindows
{
  public interface IDEWindow
  {
    void Show();

    void Close();

    void Refresh();

    void RefreshColumns();

    void Window_Closing(object sender, CancelEventArgs e);

   }
}
