using AppKit;
using Foundation;
using Xamarin.Forms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid;
using System.ComponentModel;
using static AppKit.NSTableView;
using CoreGraphics;
using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms.Platform.MacOS;

namespace OMN3.macOS.Windows
{
    /// <summary>
    /// Register exposes this class to the Objective-C runtime under this name, so the name must
    /// match the storyboard's class entry. The find window it controls shows the find panel.
    /// </summary>
    [Register("FindWindowController")]
    public class FindWindowController : NSWindowController, IFindWindow
    {
        private FindPanelMainMacOS _page;

        void Initialize()
        {
            _page = new FindPanelMainMacOS();
            Window = new FindWindow(new CGRect(200, 200, 800, 600)) { Title = _page.Title ?? "" };
            Window.ContentViewController = _page.CreateViewController();
        }
        /// <summary>
        /// Only defers to the base class.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        /// <summary>
        /// The window is made the first time it is shown and kept for the next.
        /// </summary>
        public void Show()
        {
            if (Window == null)
                Initialize();
            ShowWindow(this);
        }

        public void Refresh()
        {
            _page?.ForceLayout();
        }

        /// <summary>
        /// A search still running stops when the window closes.
        /// </summary>
        public void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!e.Cancel)
                _page?.FindViewModel.CancelDownload();
        }

        /// <summary>
        /// Both handlers are empty and are not subscribed anywhere in this file.
        /// </summary>
        void OnPropertyChanged(object obj, PropertyChangedEventArgs args)
        {
        }

        void Grid_OnPropertyChanged(object obj, PropertyChangedEventArgs args)
        {
        }
    }
}
