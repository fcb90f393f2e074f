/*
 * Contract for a window opened asynchronously with either a select command or a route-editing icon
 * option, plus close, refresh, a cancellable closing handler and a sync call.
 */
using OMN3.UI;
using System.Threading.Tasks;
using System.ComponentModel;


namespace TelreTra.Interfaces.CoreWindows
{
  public interface IIconManagerWindow
  {
    Task Show(SelectCommandEnum aSelectCommandEnum);
    Task Show(RouteEditingIconOption aSelectCommandEnum);
    void Close();

    void Refresh();

    void Window_Closing(object sender, CancelEventArgs e);

    void Sync();
   }
}
