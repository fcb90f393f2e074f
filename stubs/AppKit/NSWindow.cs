// Stand-in for Xamarin.Mac's AppKit windows (NSWindow, NSWindowDelegate, NSWindowController),
// which are not served here: a window holds its title, frame, toolbar and content view
// controller; ordering it front adds it to the application's open windows, which the stand-in
// host's "show" prints, and closing it takes it away.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Windows only hold their settings and join or leave the application's open-window list.
    /// </summary>
    [Flags]
    public enum NSWindowStyle : ulong
    {
        Borderless = 0,
        Titled = 1,
        Closable = 2,
        Miniaturizable = 4,
        Resizable = 8,
        FullSizeContentView = 32768
    }

    public enum NSBackingStore : ulong
    {
        Retained = 0,
        Nonretained = 1,
        Buffered = 2
    }

    public enum NSWindowTitleVisibility : long
    {
        Visible = 0,
        Hidden = 1
    }

    public class NSWindow : NSObject
    {
        private NSViewController _contentViewController;

        public NSWindow()
        {
        }

        public NSWindow(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Frame takes the content rectangle as is, with no title bar added; buffering and defer
        /// are ignored.
        /// </summary>
        public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
        {
            Frame = contentRect;
            StyleMask = aStyle;
        }

        public CGRect Frame { get; set; }

        public NSWindowStyle StyleMask { get; set; }

        public string Title { get; set; } = "";

        public NSWindowTitleVisibility TitleVisibility { get; set; }

        public bool TitlebarAppearsTransparent { get; set; }

        public CGSize MinSize { get; set; }

        public bool StickyWindow { get; set; }

        public string FrameAutosaveName { get; private set; }

        public NSWindowDelegate Delegate { get; set; }

        public NSToolbar Toolbar { get; set; }

        public bool IsVisible { get; private set; }

        /// <summary>
        /// The controller whose view fills the window; setting it loads its view.
        /// </summary>
        public NSViewController ContentViewController
        {
            get => _contentViewController;
            set
            {
                _contentViewController = value;
                value?.LoadView(this);
            }
        }

        public NSView ContentView => _contentViewController?.View;

        /// <summary>
        /// Only stores the name; AppKit also saves and restores the frame under it.
        /// </summary>
        public bool SetFrameAutosaveName(string name)
        {
            FrameAutosaveName = name;
            return true;
        }

        public void SetContentSize(CGSize size)
        {
            Frame = new CGRect(Frame.X, Frame.Y, size.Width, size.Height);
        }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            IsVisible = true;
            NSApplication.SharedApplication.OrderFront(this);
        }

        public void OrderFront(NSObject sender) => MakeKeyAndOrderFront(sender);

        public virtual void AwakeFromNib()
        {
        }

        public void Close()
        {
            if (!IsVisible)
                return;
            IsVisible = false;
            NSApplication.SharedApplication.Remove(this);
            // WillClose comes after the window is gone; AppKit sends it before closing.
            Delegate?.WillClose(new NSNotification());
        }
    }

    public class NSWindowDelegate : NSObject
    {
        public virtual void WillClose(NSNotification notification)
        {
        }
    }

    public class NSWindowController : NSObject
    {
        public NSWindowController()
        {
        }

        public NSWindowController(IntPtr handle) : base(handle)
        {
        }

        public NSWindowController(NSWindow window)
        {
            Window = window;
        }

        public NSWindow Window { get; set; }

        public virtual void AwakeFromNib()
        {
        }

        public virtual void ShowWindow(NSObject sender)
        {
            Window?.MakeKeyAndOrderFront(sender);
        }

        public virtual void Close()
        {
            Window?.Close();
        }
    }
}
