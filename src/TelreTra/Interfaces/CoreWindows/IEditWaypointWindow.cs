/*
 * Internal contract for a synchronous window with show, close, refresh and a cancellable closing
 * handler.
 */
using System.ComponentModel;

namespace TelreTra.Interfaces.CoreWindows
{
  interface IEditWaypointWindow
  {
    void Show();

    void Close();

    void Refresh();

    void Window_Closing(object sender, CancelEventArgs e);
  }
}
