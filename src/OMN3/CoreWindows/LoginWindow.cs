using System.Threading.Tasks;
using OMN3.UI;
using OMN3.ViewModels;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The sign-in window, showing the Login page.
    /// </summary>
    public class LoginWindow : CoreWindows, ILoginWindow
    {
        private TaskCompletionSource<bool> _closed;

        /// <summary>
        /// Shows the window; the task ends when the window is closed through this class.
        /// </summary>
        Task ILoginWindow.Show()
        {
            Page = Page ?? new Login { BindingContext = new LoginViewModel() };
            Show();
            _closed = _closed ?? new TaskCompletionSource<bool>();
            return _closed.Task;
        }

        void ILoginWindow.Close()
        {
            Close();
            _closed?.TrySetResult(true);
            _closed = null;
        }
    }
}
