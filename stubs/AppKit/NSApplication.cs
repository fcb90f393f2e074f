// Stand-in for Xamarin.Mac's AppKit.NSApplication and NSApplicationDelegate, which are not served
// here. There is no macOS: NSApplication.Main is the stand-in host's run loop, which reads one
// command a line from standard input (see Xamarin.Forms.Platform.MacOS.StandInHost) and prints
// what happens.
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Xamarin.Forms.Platform.MacOS;

namespace AppKit
{
    public class NSApplication : NSObject
    {
        private readonly List<NSWindow> _windows = new List<NSWindow>();

        public static NSApplication SharedApplication { get; } = new NSApplication();

        public NSApplicationDelegate Delegate { get; set; }

        public NSMenu MainMenu { get; set; }

        /// <summary>
        /// The app's main window: the first one ordered front.
        /// </summary>
        public NSWindow MainWindow { get; set; }

        /// <summary>
        /// The open windows, front last.
        /// </summary>
        public NSWindow[] Windows => _windows.ToArray();

        public NSWindow KeyWindow => _windows.LastOrDefault();

        internal bool Terminated { get; private set; }

        /// <summary>
        /// Makes the calling thread the app's main thread.
        /// </summary>
        public static void Init()
        {
            MainThreadQueue.BecomeMainThread();
        }

        public static void Main(string[] args)
        {
            StandInHost.Run(SharedApplication);
        }

        public void Terminate(NSObject sender)
        {
            if (Terminated)
                return;
            Terminated = true;
            Delegate?.WillTerminate(new NSNotification());
        }

        /// <summary>
        /// The app is hidden and stops being the active one, as when the person switches away.
        /// </summary>
        [Action("hide:")]
        public void Hide(NSObject sender)
        {
            Delegate?.DidResignActive(new NSNotification());
        }

        /// <summary>
        /// The app is shown again and becomes the active one.
        /// </summary>
        [Action("unhide:")]
        public void Unhide(NSObject sender)
        {
            Delegate?.DidBecomeActive(new NSNotification());
        }

        internal void OrderFront(NSWindow window)
        {
            _windows.Remove(window);
            _windows.Add(window);
            if (MainWindow == null)
                MainWindow = window;
        }

        internal void Remove(NSWindow window)
        {
            _windows.Remove(window);
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }

        public virtual void DidResignActive(NSNotification notification)
        {
        }

        public virtual void DidBecomeActive(NSNotification notification)
        {
        }
    }
}
