/*
 * Implements the core window service with no behaviour of its own: close, refresh, show and the
 * closing handler return at once, and saving returns an already completed task.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using TelreTra.Interfaces.CoreWindows;

namespace TelreTra.Services
{
    class CoreWindowsService : ICoreWindowsService
    {
        public void Close()
        {
            
        }

        public void Refresh()
        {
        }

        public void Show()
        {
            
        }

        /// <summary>
        /// Leaves e.Cancel untouched, so this handler never stops the window from closing.
        /// </summary>
        public void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// The core window keeps nothing of its own to save.
        /// </summary>
        public Task Save()
        {
            return Task.CompletedTask;
        }
    }
}
