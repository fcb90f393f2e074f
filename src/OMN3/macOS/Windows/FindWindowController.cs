using AppKit;
using Foundation;
using Xamarin.Forms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid;
using System.ComponentModel;
using static AppKit.NSTableView;

namespace OMN3.macOS.Windows
{
    /// <summary>
    /// Register exposes this class to the Objective-C runtime under this name, so the name must
    /// match the storyboard's class entry.
    /// </summary>
    [Register("FindWindowController")]
    public class FindWindowController : NSWindowController
    {
        void Initialize()
        {
        }
        /// <summary>
        /// Only defers to the base class.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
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
