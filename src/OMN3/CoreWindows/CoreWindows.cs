using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using AppKit;
using CoreGraphics;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// Basic window wrapper implementing ICoreWindow: a window of its own that shows a page.
    /// </summary>
    public class CoreWindows : ICoreWindow
    {
        private NSWindow _window;

        /// <summary>
        /// The page the window shows; its title is the window's title.
        /// </summary>
        public Page Page { get; set; }

        /// <summary>
        /// Whether the window is open.
        /// </summary>
        public bool IsVisible => _window?.IsVisible == true;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Close()
        {
            _window?.Close();
        }

       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Refresh()
        {
            Page?.ForceLayout();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Show()
        {
            if (_window == null)
            {
                _window = new NSWindow(new CGRect(200, 200, 800, 600), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false);
                _window.Title = Page?.Title ?? "";
                _window.ContentViewController = Page.CreateViewController();
            }
            _window.MakeKeyAndOrderFront(null);
        }


        /// <summary>
        /// Setting e.Cancel to true on the CancelEventArgs stops the window from closing; otherwise
        /// the changes are saved.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!e.Cancel)
                _ = Save();
        }

        /// <summary>
        /// Writes every open GPX that has changed to its file.
        /// </summary>
        public Task Save()
        {
            return Task.Run(() =>
            {
                foreach (var gpx in GPXManager.GPXS.Where(x => x.IsDirty).ToList())
                    gpx.FileSave();
            });
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoreWindows()
        {
        }
    }
}
