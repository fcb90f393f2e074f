/*
 * Contract for a window whose Show is awaitable; unlike the other window contracts, it has no
 * Refresh member.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace TelreTra.Interfaces.CoreWindows
{
  public interface ILoginWindow
  {
    Task Show();

    void Close();

    void Window_Closing(object sender, CancelEventArgs e);
  }
}
