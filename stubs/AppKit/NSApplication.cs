// Stand-in for Xamarin.Mac's AppKit.NSApplication, NSWindow, NSView and NSEvent, which are not
// served here: the application with its main window, and where the mouse pointer last was (screen
// coordinates, from the bottom), which the stand-in host sets.
using CoreGraphics;

namespace AppKit
{
    public class NSApplication
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        public NSWindow MainWindow { get; set; }
    }

    public class NSWindow
    {
        public CGRect Frame { get; set; }
    }

    public class NSView
    {
    }

    public class NSEvent
    {
        public static CGPoint CurrentMouseLocation { get; set; }
    }
}
