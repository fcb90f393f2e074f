/*
 * A window registered for the Objective-C runtime that, once loaded from its nib, sets its content
 * area to 800 by 600.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace OMN3.macOS
{
    [Register("MainWindowController")]
    public class MainWindowController : NSWindow
    {
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetContentSize(new CGSize(800, 600));
        }
    }
}
