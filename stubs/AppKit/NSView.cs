// Stand-in for Xamarin.Mac's AppKit views (NSView, NSViewController, NSEvent, gesture
// recognizers, NSTableView), which are not served here: views hold their frame and subviews; a
// view controller's view is made when its window shows it.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSView : NSObject
    {
        private readonly List<NSView> _subviews = new List<NSView>();
        private readonly List<NSGestureRecognizer> _gestureRecognizers = new List<NSGestureRecognizer>();

        public NSView()
        {
        }

        public NSView(IntPtr handle) : base(handle)
        {
        }

        public NSView(NSCoder coder)
        {
        }

        public NSView(CGRect frameRect)
        {
            Frame = frameRect;
        }

        public CGRect Frame { get; set; }

        public NSGestureRecognizer[] GestureRecognizers => _gestureRecognizers.ToArray();

        public void AddSubview(NSView aView)
        {
            _subviews.Add(aView);
        }

        public void AddGestureRecognizer(NSGestureRecognizer gestureRecognizer)
        {
            _gestureRecognizers.Add(gestureRecognizer);
        }

        public void RemoveGestureRecognizer(NSGestureRecognizer gestureRecognizer)
        {
            _gestureRecognizers.Remove(gestureRecognizer);
        }

        public virtual void TouchesBeganWithEvent(NSEvent theEvent)
        {
        }
    }

    public class NSViewController : NSObject
    {
        private NSView _view;

        public NSViewController()
        {
        }

        public NSViewController(IntPtr handle) : base(handle)
        {
        }

        public NSView View
        {
            get => _view;
            set => _view = value;
        }

        public virtual NSObject RepresentedObject { get; set; }

        public virtual void ViewDidLoad()
        {
        }

        /// <summary>
        /// Makes the view, when there is none yet, with the window's size, and tells the controller.
        /// </summary>
        internal void LoadView(NSWindow window)
        {
            if (_view == null)
                _view = new NSView(new CGRect(0, 0, window.Frame.Width, window.Frame.Height));
            ViewDidLoad();
        }
    }

    public class NSEvent : NSObject
    {
        /// <summary>
        /// Where the mouse pointer last was, in screen coordinates from the bottom.
        /// </summary>
        public static CGPoint CurrentMouseLocation { get; set; }
    }

    public class NSGestureRecognizer : NSObject
    {
        public NSGestureRecognizer()
        {
        }

        public NSGestureRecognizer(Action action)
        {
            Action = action;
        }

        internal Action Action { get; }
    }

    public class NSPanGestureRecognizer : NSGestureRecognizer
    {
        public NSPanGestureRecognizer(Action action) : base(action)
        {
        }
    }

    public class NSTableView : NSView
    {
    }
}
