/*
 * A window registered for the Objective-C runtime; the constructor gives it a title bar, close
 * button and resizing over the given content rectangle, with buffered backing and deferred
 * creation turned off.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using Xamarin.Forms.Platform.MacOS;
using Xamarin.Forms;
using OMN3.macOS.Renderers;

namespace OMN3.macOS.Windows
{
    [Register("FindWindow")]
    public class FindWindow : NSWindow
    {
        public FindWindow(CGRect contentRect)
            : base(contentRect, NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

    }
}
